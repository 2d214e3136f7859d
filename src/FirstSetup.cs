/*
 * Bootstraps the game from one scene object. Start runs a one-time PlayerPrefs conversion, fixes
 * the frame rate, initializes the managers, opens the starting UI panels, loads the first level,
 * and starts the banner ad and music. Update advances the shared Scheduler each frame and handles
 * the Escape key; prefs are saved on Escape and on quit.
 */
using UnityEngine;
using GameLogic;
public class FirstSetup : MonoBehaviour
{
    public GameObject AnnUI;
    private const string buchangkey = "BuChange20190920";
    
    void Start()
    {
        // Runs before any manager initializes, so a diamond value it writes is already in
        // PlayerPrefs when they start.
        BuChange();
        Application.targetFrameRate = 60;
        MonoSingleton<AdController>.Instance.Initialize();
        Singleton<ConfigManger>.Instance.Initialize();
        Singleton<PlayerData>.Instance.Initialize();
        Singleton<ResetCountManager>.Instance.Initialize();
        MonoSingleton<LevelManager>.Instance.Initialize();
        MonoSingleton<SkillManager>.Instance.Initialize();
        
        MonoSingleton<UIManager>.Instance.Open("MenuUI");
        MonoSingleton<UIManager>.Instance.Open("SettingUI");
        MonoSingleton<UIManager>.Instance.Open("DiamondUI");
        MonoSingleton<UIManager>.Instance.Open("HintUI");

        MonoSingleton<Game>.Instance.FirstLoadGame();
        MonoSingleton<AdController>.Instance.ShowBannerAd();
        MonoSingleton<SoundControl>.Instance.PlayBgm();
    }
    // Update is called once per frame
    
    void Update()
    {
        Scheduler.Instance.Update();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Saves before handing off to the SDK exit so progress is not lost if the process ends
            // there.
            PlayerPrefs.Save();
            InlandSdkTools.instance.ExitSDK();
        }
    }
    
    private void OnApplicationQuit()
    {
        PlayerPrefs.Save();
    }

    private void BuChange()
    {
        // The flag is set before anything is checked, so the conversion runs at most once, even
        // when there was nothing to convert.
        if (PlayerPrefs.GetInt(buchangkey,0) != 0)
            return;
        
        PlayerPrefs.SetInt(buchangkey,1);

        var easy = PlayerPrefs.GetInt("Level_Easy_", 0);
        var hard = PlayerPrefs.GetInt("Level_Hard_", 0);
        // The two old level keys win over the Level key; for easy 3 and hard 2 the diamond count
        // is set to 50 (overwritten, not added), and Level is never read.
        if (easy > 0 || hard > 0)
        {
            AnnUI.SetActive(true);
            PlayerPrefs.SetInt(Const.PlayerPrefsKey.PlayerDiamond,easy * 10 + hard * 10);
            return;
        }

        // Reached only when both old keys are zero; Level 7 gives 70 diamonds.
        var num = PlayerPrefs.GetInt(Const.PlayerPrefsKey.Level, 0);
        if (num > 0)
        {
            AnnUI.SetActive(true);
            PlayerPrefs.SetInt(Const.PlayerPrefsKey.PlayerDiamond,num * 10);
            return;
        }
    }
}
