// Stand-in for the Java side of the ad, billing and analytics SDK that the game reaches through
// com.unity3d.player.UnityPlayer.currentActivity (src/InlandSdkTools.cs). Every call prints one
// line. Ads are on and a rewarded ad is ready; playing one answers a frame later with
// ShowAwardVideoCallBack and AwardVideoClose sent to the object named InlandSdk. Billing answers
// unpaid: the paid amount is 0 unless a test's own call sets it, and pay answers OnPurchaseFailed.
using System;
using UnityEngine;

namespace Android
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public class UnityPlayer
    {
        public static SdkActivity currentActivity = new SdkActivity();

        /// <summary>Delivers a message to the named object's method a frame later, as the engine does.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            Engine.Post(() =>
            {
                var go = GameObject.Find(objectName);
                if (go != null) go.SendMessage(methodName, message);
            });
        }
    }

    public class SdkActivity
    {
        /// <summary>What hasAwardVideoAD answers: 3 is a loaded rewarded ad. Only a test sets it.</summary>
        public static int AwardVideoState = 3;

        /// <summary>The paid total that getPayAmount answers. Only a test sets it.</summary>
        public static float PayAmount;

        public const float NoAdAmount = 6f;

        static void Print(string method, params object[] args)
        {
            Engine.Print("[sdk] " + method + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
        }

        public void startLevel(string level) { Print("startLevel", level); }
        public void failLevel(string level) { Print("failLevel", level); }
        public void finishLevel(string level) { Print("finishLevel", level); }
        public void onUnlockStage(string segment, int stageId) { Print("onUnlockStage", segment, stageId); }
        public void savePlayerInfo(int level, int vip) { Print("savePlayerInfo", level, vip); }
        public void pay3(double money, string productId, int num, double coin) { Print("pay3", money, productId, num, coin); }
        public void CustomEvent(string eventId) { Print("CustomEvent", eventId); }
        public void CustomEventMap(string eventId, string key, string value) { Print("CustomEventMap", eventId, key, value); }
        public void CustomEventMapString(string eventId, string value) { Print("CustomEventMapString", eventId, value); }

        public void CustomEventObject(string eventId, string valStr, string valInt, string valLong, string valFloat, string valDouble, string valShort)
        {
            Print("CustomEventObject", eventId, valStr, valInt, valLong, valFloat, valDouble, valShort);
        }

        public long getStandardTime() { Print("getStandardTime"); return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        public float getPayAmount() { Print("getPayAmount"); return PayAmount; }
        public float getNoAdAmount() { Print("getNoAdAmount"); return NoAdAmount; }
        public void exit() { Print("exit"); Application.Quit(); }
        public void gotoMarket() { Print("gotoMarket"); }
        public void gameForum() { Print("gameForum"); }
        public void share(string appName) { Print("share", appName); }
        public void callPhone(string number) { Print("callPhone", number); }
        public bool copyContent(string content) { Print("copyContent", content); return true; }
        public bool skipQQChat(string number) { Print("skipQQChat", number); return false; }
        public void joinQQGroup(string group) { Print("joinQQGroup", group); }
        public string GetSDKVersion() { Print("GetSDKVersion"); return "3.3.0.0"; }
        public bool includeAD() { Print("includeAD"); return true; }
        public int hasAwardVideoAD(string eventType) { Print("hasAwardVideoAD", eventType); return AwardVideoState; }
        public bool showState(string key) { Print("showState", key); return true; }
        public bool showLogin() { Print("showLogin"); return true; }
        public bool showBuy() { Print("showBuy"); return true; }
        public bool showMarket() { Print("showMarket"); return true; }
        public bool showADTip() { Print("showADTip"); return false; }
        public void useCDKEY(string code) { Print("useCDKEY", code); UnityPlayer.UnitySendMessage("InlandSdk", "UseRedemptionFailed", code); }

        public void pay(int price, string productId, string productName, string productDesc)
        {
            Print("pay", price, productId, productName);
            UnityPlayer.UnitySendMessage("InlandSdk", "OnPurchaseFailed", "unpaid");
        }

        public void checkPay() { Print("checkPay"); }
        public void openBannerADBottom() { Print("openBannerADBottom"); }
        public void openBannerADTop() { Print("openBannerADTop"); }
        public void closeBannerAD() { Print("closeBannerAD"); }

        public bool openAwardVideoAD(string eventType)
        {
            Print("openAwardVideoAD", eventType);
            if (AwardVideoState != 3) return false;
            UnityPlayer.UnitySendMessage("InlandSdk", "ShowAwardVideoCallBack", eventType);
            UnityPlayer.UnitySendMessage("InlandSdk", "AwardVideoClose", eventType);
            return true;
        }

        public void openInterstitialAD(string eventType) { Print("openInterstitialAD", eventType); }
        public void showInterstitialVideoAd(string eventType) { Print("showInterstitialVideoAd", eventType); }
        public bool hasNative(string eventType) { Print("hasNative", eventType); return false; }
        public void showNativeAd(string eventType, int x, int y, int w, int h) { Print("showNativeAd", eventType, x, y, w, h); }
        public void hideNativeAd() { Print("hideNativeAd"); }
        public void closeNativeAd() { Print("closeNativeAd"); }
        public void setNativeAdSize(int width, int height) { Print("setNativeAdSize", width, height); }
        public string GetConfigString(string key) { Print("GetConfigString", key); return ""; }
        public int GetConfigInt(string key) { Print("GetConfigInt", key); return 0; }
        public long GetConfigLong(string key) { Print("GetConfigLong", key); return 0; }
        public float GetConfigFloat(string key) { Print("GetConfigFloat", key); return 0; }
        public double GetConfigDouble(string key) { Print("GetConfigDouble", key); return 0; }
        public bool GetConfigBoolean(string key) { Print("GetConfigBoolean", key); return false; }
    }
}
