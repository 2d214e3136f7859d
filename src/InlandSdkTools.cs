using UnityEngine;

/// <summary>
/// 内陆SDK与Unity交互,sdk扩展功能
/// </summary>
public class InlandSdkTools : MonoBehaviour
{
    /// <summary>
    /// 单例模式,内陆SDK
    /// </summary>
    private static InlandSdkTools m_Instance = null;

    /// <summary>
    /// Uses an existing instance in the scene first. Otherwise it creates one under "Main", or
    /// returns null when "Main" is absent.
    /// </summary>
    public static InlandSdkTools instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(InlandSdkTools)) as InlandSdkTools;
                if (m_Instance == null && GameObject.Find("Main") != null)
                {
                    m_Instance =
                        new GameObject(typeof(InlandSdkTools).ToString(), typeof(InlandSdkTools))
                            .GetComponent<InlandSdkTools>();
                    m_Instance.transform.parent = GameObject.Find("Main").transform;
                    m_Instance.gameObject.name = "InlandSdk";
                }
            }
            return m_Instance;
        }
    }

    void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
        }
    }


    #region “public”开发者端调用基础API

    private AndroidJavaClass jc;
    private AndroidJavaObject jo; //defaultActivity

    /// <summary>
    /// The current activity is looked up once and cached. Every SDK call goes through here, and it
    /// relies on the Android classes, so these calls only work in an Android player.
    /// </summary>
    private void IniAnroid()
    {
        if (jo == null)
        {
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    /// <summary>
    /// 开始关卡
    /// </summary>
    public void LevelStart(int bigID)
    {
        // The level number is sent as a name. Example: 7 becomes "level_7".
        string levename = string.Format("level_{0}", bigID);
        IniAnroid();
        jo.Call("startLevel", levename);
    }

    /// <summary>
    /// 关卡失败
    /// </summary>
    /// <param name="bigID">关卡编号</param>
    public void LevelFail(int bigID)
    {
        string levename = string.Format("level_{0}", bigID);
        IniAnroid();
        jo.Call("failLevel", levename);
    }


    /// <summary>
    /// 完成关卡
    /// </summary>
    /// <param name="bigID">关卡编号</param>
    public void LevelFinish(int bigID)
    {
        string levename = string.Format("level_{0}", bigID);
        IniAnroid();
        jo.Call("finishLevel", levename);
    }


    /// <summary>
    /// 解锁关卡分阶 level
    /// </summary>
    public void OnUnlockStage(string segment, int stageId)
    {
        IniAnroid();
        jo.Call("onUnlockStage", segment, stageId);
    }

    public void SavePlayerInfo(int level, int vip)
    {
        IniAnroid();
        jo.Call("savePlayerInfo", level, vip);
    }

    public void Pay(double money, string productId, int num, double coin)
    {
        IniAnroid();
        jo.Call("pay3", money, productId, num, coin);
    }


    /// <summary>
    /// param:String eventid
    /// </summary>
    public void CustomEvent(string eventid)
    {
        IniAnroid();
        jo.Call("CustomEvent", eventid);
    }

    /// <summary>
    /// param:String eventid, String key, String val value类型统一为String
    /// </summary>
    public void CustomEventMap(string eventid, string key, string val)
    {
        IniAnroid();
        jo.Call("CustomEventMap", eventid, key, val);
    }

    //无key的CustomEvent（val_str不能为""）
    public void CustomEventMapString(string eventid, string val_str)
    {
        IniAnroid();
        jo.Call("CustomEventMapString", eventid, val_str);
    }

    /// <summary>
    /// param:String eventid 
    ///	String val_str:'val_str'=='' ? '':'"key_str":"'+val_str+'",'; 
    ///	String val_int:'val_int'=='' ? '':'"key_int":'+val_int+',';
    ///	val_long作用同上;
    ///	val_float作用同上;
    ///	val_double作用同上;
    ///	val_short作用同上;
    ///
    /// [注意]：上述参数会细分为“key_xxx”统计，当同一“eventid”的value过于复杂，导致自动生成的“eventid+key_xxx”组合过多时（条目超过2000个时）
    /// ，SDK会停止统计并提示: {"code":-408,"msg":"unreasonable eventid! (custom_33: 15>10)","state":-1,"data":null}；根据此返回值情况，AS端应注意
    /// 尽量减少类似统计，不要过多使用key值不确定的value，类似{"key_str":"ccc"},由于"ccc"是时时刻刻可能变化的value值，会导致每一个"ccc"都会生成一个"eventid+key_xxx"组合。
    /// 可选择替换的SDK接口为“public Boolean CustomEvent(String eventid, HashMap<String, String> val){}”，将该类型value转为HashMap的格式:eg.{"key_str":"canshu"};
    /// </summary>
    public void CustomEventObject(string eventid, string val_str = "", string val_int = "", string val_long = "",
        string val_float = "", string val_double = "", string val_short = "")
    {
        IniAnroid();
        jo.Call("CustomEventObject", eventid, val_str, val_int, val_long, val_float, val_double, val_short);
    }

    /// <summary>
    /// 获取当前时间
    /// 该时间是历史标准时间(GMT)
    /// </summary>
    public void GetStandardTime()
    {
        IniAnroid();
        long now = jo.Call<long>("getStandardTime");
        curdateTime = dtVal2Bcd(now);
    }

    public System.DateTime NowTime
    {
        get { return System.DateTime.Now; }
    }

    /// <summary>
    /// Whole seconds since 1970, read from the ticks as given. Any exception yields 0.
    /// </summary>
    private ulong GetDateTime(System.DateTime dt)
    {
        ulong retval = 0;
        try
        {
            System.DateTime tmpDate = new System.DateTime(1970, 01, 01);
            retval = (ulong)(new System.TimeSpan(dt.Ticks - tmpDate.Ticks)).TotalSeconds;
        }
        catch (System.Exception)
        {
        }

        return retval;
    }

    private System.DateTime curdateTime;

    //把毫秒转换成日期格式
    private System.DateTime dtVal2Bcd(long dtVal)
    {
        System.DateTime dt1970 = new System.DateTime(1970, 1, 1);
        dt1970 = dt1970.AddMilliseconds(dtVal);
        return dt1970;
    }


    /// <summary>
    /// 获取累计充值金额
    /// </summary>
    public float GetPayAmount()
    {
        IniAnroid();
        return jo.Call<float>("getPayAmount");
    }

    /// <summary>
    /// 去广告金额
    /// </summary>
    public float GetNoAdAmount()
    {
        IniAnroid();
        return jo.Call<float>("getNoAdAmount");
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public void ExitSDK()
    {
        IniAnroid();
        jo.Call("exit");
    }

    /// <summary>
    /// 跳转应用商城
    /// </summary>
    public void GotoMarket()
    {
        // Set before the call and cleared only in GotoMarketCallBack.
        IsGotoMarket = true;
        IniAnroid();
        jo.Call("gotoMarket");
    }
    public bool IsGotoMarket;

    /// <summary>
    /// 游戏论坛
    /// </summary>
    public void GameFourum()
    {
        IniAnroid();
        jo.Call("gameForum");
    }

    /// <summary>
    /// 分享
    /// </summary>
    /// <param name="appname"></param>
    public void Share(string appname)
    {
        IniAnroid();
        jo.Call("share", appname);
    }

    /// <summary>
    /// 客服拨号
    /// </summary>
    /// <param name="phonenumber"></param>
    public void CallPhone(string phonenumber)
    {
        IniAnroid();
        jo.Call("callPhone", phonenumber);
    }

    /// <summary>
    /// param: String content  复制文字到剪贴板
    /// </summary>
    public bool CopyContent(string content)
    {
        IniAnroid();
        return jo.Call<bool>("copyContent", content);
    }

    /// <summary>
    /// param: String number  跳转到QQ聊天 拉起聊天窗口
    /// </summary>
    public bool skipQQChat(string number)
    {
        IniAnroid();
        return jo.Call<bool>("skipQQChat", number);
    }

    /// <summary>
    /// param: String qqgroup  加入群聊
    /// </summary>
    public bool joinQQGroup(string qqgroup)
    {
        IniAnroid();
        jo.Call("joinQQGroup", qqgroup);
        // Always returns false, whatever the Java side did.
        return false;
    }

    /// <summary>
    /// ###################3.3.0包含广告接口#####################
    /// 获取SDKversion：
    /// Android 返回值如"3.3.0.0"
    /// </summary>
    /// <returns>"3.3.0.0"</returns>
    public string GetSDKVersion()
    {
        IniAnroid();
        return jo.Call<string>("GetSDKVersion");
    }

    /// <summary>
    /// 判断广告是否开启
    /// </summary>
    public bool IncludeAD()
    {
        IniAnroid();
        return jo.Call<bool>("includeAD");
    }

    /// <summary>
    /// 获取礼包广告是否准备
    /// -1：为关闭、 1=>正在加载、 2=>加载成功 、3=>已准备
    /// 4=>正在播放、 5=>播放完成
    /// </summary>
    /// <param name="eventtype"></param>
    /// <returns></returns>
    public int HasAwardVideoAD(string eventtype)
    {
        IniAnroid();
        return jo.Call<int>("hasAwardVideoAD", eventtype);
    }
        /// <summary>
    /// 激励,插屏开关.用于控制游戏前期是否允许广告
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool ShowState(string key)
    {
        IniAnroid();
        return jo.Call<bool>("showState", key);
    }

    /// <summary>
    /// true=> 有登陆
    /// false 需要弹自己的游戏登陆界面
    /// </summary>
    /// <returns></returns>
    public bool ShowLogin()
    {
        IniAnroid();
        return jo.Call<bool>("showLogin");
    }

    public bool ShowBuy()
    {
        IniAnroid();
        return jo.Call<bool>("showBuy");
    }

    /// <summary>
    /// true=> 有评分引导
    /// false 需要自己处理
    /// </summary>
    /// <returns></returns>
    public bool ShowMarket()
    {
        IniAnroid();
        bool show = jo.Call<bool>("showMarket");
        return show;
    }

    /// <summary>
    /// 方法名：showADTip();
    /// </summary>
    public bool ShowAdTip()
    {
        IniAnroid();
        return jo.Call<bool>("showADTip");
    }

    /// <summary>
    /// 兑换礼品码
    /// </summary>
    public void UseCDKEY(string code)
    {
        IniAnroid();
        jo.Call("useCDKEY", code);
    }

    #endregion

    #region  “public”开发者重载方法 生成新的SDK代码时请把此区域下的方法名字复制到SDK回调

    //充值
    public void BuyProduct(Product product)
    {
        IniAnroid();
        jo.Call("pay", (int)product.price, product.productId, product.productName, product.productDesc);
    }

    /// <summary>
    /// 检测掉单
    /// </summary>
    public void CheckPay()
    {
        IniAnroid();
        jo.Call("checkPay");
    }

    /// <summary>
    /// //打开banner
    /// eventtype (PK_VIDEO_RESULT)广告出现：1   前提是：看了视频却没拿到奖励
    /// 打开banner
    /// </summary>
    /// <param name="isbottom">是否是底部</param>
    public void ShowBannerAd(string eventtype = "main", bool isbottom = true)
    {
        IniAnroid();
        if (isbottom)
        {
            jo.Call("openBannerADBottom");
        }
        else
        {
            jo.Call("openBannerADTop");
        }
    }

    /// <summary>
    /// 关闭banner
    /// </summary>
    public void HideBannerAd()
    {
        IniAnroid();
        jo.Call("closeBannerAD");
    }


    /// <summary>
    /// 播放激励视频。
    /// </summary>
    public bool ShowAwardVideo(string eventtype)
    {
        IniAnroid();
        return jo.Call<bool>("openAwardVideoAD", eventtype);
    }

    /// <summary>
    /// //展示插屏
    /// //为通用插屏接口  每个位置的插屏冷却时间都是和其他位置共用的 固定10秒冷却
    /// 切换场景 eventtype =(HOME_TO_CUSTOMS) 260
    /// 点击炸开 eventtype =(BANG_CLICK_COIN_BIG)  20
    /// 防止屏蔽 先点击后 冷却15秒 炸开次冷却10s
    /// </summary>
    public void ShowInterstitial(string eventtype)
    {
        IniAnroid();
        jo.Call("openInterstitialAD", eventtype);
    }

    /// <summary>
    /// 视频插屏没有冷却 只需确保有一次视频插屏播放完
    /// 可以晚上8点到12点 每两个小时展示一次
    /// 首次1s后加载 因为无冷却
    /// 播视频 切场景 3倍 显示1次视频插屏
    ///失败 需要的倍数 固定位置不变
    ///休闲游戏
    /// 超3到5轮提示用户赢得视频 不给看 固定按钮 出现视频广告插屏
    /// 复活 点击继续 间隔次数 之后插屏展示
    /// 挑战 宝箱 背包 超一定时间必弹
    /// </summary>
    /// <param name="eventtype"></param>
    public void ShowInterstitialVideoAd(string eventtype)
    {
        IniAnroid();
        jo.Call("showInterstitialVideoAd", eventtype);
    }

    /// <summary>
    /// //通用整合原生广告接口————2.4.9.1新增
    /// 原生广告的最终使用效果是根据自己SDK后台推荐的最佳尺寸范围确定的
    /// 宽、高有最佳尺寸范围,0*0则按最佳尺寸范围显示原生；不在最佳范围宽高
    /// 则按最佳尺寸范围显示
    ///
    /// 方法名：HasNative(String eventtype);
    /// eventType 可选值：
    ///    失败：SHOW_NATIVE_FAIL
    ///    准备：SHOW_NATIVE_READY
    /// </summary>
    /// <param name="eventtype">参数必须正确</param>
    /// <returns></returns>
    public bool HasNative(string eventtype)
    {
        IniAnroid();
        return jo.Call<bool>("hasNative", eventtype);
    }

    /// <summary>
    /// 方法名：ShowNativeAd(String eventtype,int x,int y,int w,int h);
    /// eventType 可选值：
    /// 失败：SHOW_NATIVE_FAIL
    /// 左上角点击：SHOW_NATIVE_LEFT_T
    /// 右上角点击：SHOW_NATIVE_RIGHT_T
    /// 左下角点击：SHOW_NATIVE_LEFT_B
    /// 右下角点击：SHOW_NATIVE_RIGHT_B
    /// 详情点击：SHOW_NATIVE_INFO
    /// </summary>
    public void ShowNativeAd(string eventType, int x, int y, int w, int h)
    {
        IniAnroid();
        jo.Call("showNativeAd", eventType, x, y, w, h);
    }

    public void HideNativeAd()
    {
        IniAnroid();
        jo.Call("hideNativeAd");
    }

    public void CloseNativeAd()
    {
        IniAnroid();
        jo.Call("closeNativeAd");
    }

    public void SetNativeAdSize(int width, int height)
    {
        IniAnroid();
        jo.Call("setNativeAdSize", width, height);
    }

    #endregion

    #region "Callback"回调方法

    //Iap
    public void CheckPayCallBack(string productId)
    {
        PurchaserManager.instance.CheckPayCallBack(productId);
    }

    public void OnPurchaseSuccess(string productId)
    {
        PurchaserManager.instance.OnPurchaseSuccess(productId);
    }

    public void OnPurchaseFailed(string msg)
    {
        PurchaserManager.instance.OnPurchaseFailed(msg);
    }

    public void ShowAwardVideoCallBack(string msg)
    {
        GameADManager.instance.ShowAwardVideoCallBack(msg);
    }

    //激励关闭回调
    public void AwardVideoClose(string msg)
    {
        GameADManager.instance.AwardVideoClose(msg);
    }

    public void UseRedemptionSuccess(string productId)
    {
        PurchaserManager.instance.UseRedemptionSuccess(productId);
    }

    public void UseRedemptionFailed(string msg)
    {
        PurchaserManager.instance.UseRedemptionFailed(msg);
    }

    public void GotoMarketCallBack(string productId)
    {
        IsGotoMarket = false;
        Debug.Log("评价回调处理");
   }

    //广告关闭的回调
    public void ADClose(string msg)
    {
        GameADManager.instance.ADClose(msg);
    }

    #endregion

    #region "public"SDK获取运营后台参数

    //普通的获取参数类型方法

    public string GetConfigString(string key)
    {
        IniAnroid();
        return jo.Call<string>("GetConfigString", key);
    }

    public int GetConfigInt(string key)
    {
        IniAnroid();
        return jo.Call<int>("GetConfigInt", key);
    }

    public long GetConfigLong(string key)
    {
        IniAnroid();
        return jo.Call<long>("GetConfigLong", key);
    }

    public float GetConfigFloat(string key)
    {
        IniAnroid();
        return jo.Call<float>("GetConfigFloat", key);
    }

    public double GetConfigDouble(string key)
    {
        IniAnroid();
        return jo.Call<double>("GetConfigDouble", key);
    }

    //是否屏蔽
    public bool GetConfigBoolean(string key)
    {
        IniAnroid();
        return jo.Call<bool>("GetConfigBoolean", key);
    }

    #endregion
}
