/*
 * Runs the main menu. It syncs the vibration toggle, offers a remove-ads purchase when allowed,
 * and starts the game on a tap that is not on UI. Input polling does not use Update: Open finds
 * the ControllBall on the root "/Player" object and installs SelfUpdate as its OnPreUpdate hook,
 * and StartGame clears that hook before closing the menu. Open must run before StartGame, because
 * _controllBall is set only there.
 */
using GameLogic;
using UnityEngine;
using UnityEngine.UI;

public class MenuUI : UIBase
{
    public const string NAME = "MenuUI";
    public Button StartBtn;
    public Toggle Tog_Vibrate;
    public Button NoADBtn;
    private ControllBall _controllBall;

    public override void Init()
    {
        base.Init();

        Tog_Vibrate.onValueChanged.AddListener(OnVibrateState);
        NoADBtn.onClick.AddListener(NoAD);

        // The remove-ads button needs three things: the pay_estimate SDK switch, ads not already
        // removed, and the removead SDK switch.
        NoADBtn.gameObject.SetActive(PayState() && !GameADManager.instance.NoAds() && InlandSdkTools.instance.ShowState("removead"));
    }

    bool PayState()
    {
        if(!InlandSdkTools.instance.ShowState("pay_estimate"))
        {
            return false;
        }

        return true;
    }

    void NoAD()
    {
        // If ads are already removed, no second purchase starts.
        if(GameADManager.instance.NoAds())
        {
            return;
        }

        PurchaserManager.instance.BuyProductID(PurchaserManager.instance.NoAD.productId, proval=>
        {
            Debug.Log("去广告购买成功");
        });
    }

    void SelfUpdate()
    {
        // Taps on UI elements are ignored, so pressing a menu button does not also start the game.
        if (CommonFunction.IsTouchedGUIObjects())
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            StartGame();
        }
    }

    void StartGame()
    {
        // The hook is cleared first, so SelfUpdate stops polling before the game starts.
        _controllBall.OnPreUpdate = null;
        UIManager.Instance.Close(NAME);
        Game.Instance.StartGame();
    }

    public override void Open()
    {
        base.Open();

        Tog_Vibrate.isOn = VibratorTool.Instance.GetVibatorState();
        _controllBall = GameObject.Find("/Player").GetComponent<ControllBall>();
        _controllBall.OnPreUpdate = SelfUpdate;
    }

    void OnVibrateState(bool state)
    {
        VibratorTool.Instance.SetVibatorState(state);
    }
}
