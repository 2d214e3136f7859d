/*
 * Runs a settings panel whose main toggle shows or hides the option group, and whose other toggles
 * write vibration, sound and music state to their managers. Open loads the stored states into the
 * toggles. A press that is not on UI closes the option group by turning the main toggle off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SettingUI : UIBase
{
    public const string NAME = "SettingUI";
    public Toggle Tog_Setting;
    public Toggle Tog_Vibrate;
    public Toggle Tog_Sound;
    public Toggle Tog_Music;
    public GameObject OptionRoot;

    public override void Init()
    {
        base.Init();

        Tog_Setting.onValueChanged.AddListener(TogEvnt_Setting);
        Tog_Vibrate.onValueChanged.AddListener(TogEvnt_Vibrate);
        Tog_Sound.onValueChanged.AddListener(TogEvnt_Sound);
        Tog_Music.onValueChanged.AddListener(TogEvnt_Music);

        // The option group starts hidden whatever the main toggle's initial state is.
        OptionRoot.gameObject.SetActive(false);
    }

    public override void Open()
    {
        base.Open();

        // Setting isOn fires onValueChanged when the value changes, so these lines write the same
        // stored states back through the handlers.
        Tog_Vibrate.isOn = VibratorTool.Instance.GetVibatorState();
        Tog_Sound.isOn = SoundManager.Instance.SoundOn;
        Tog_Music.isOn = SoundManager.Instance.MusicOn;
    }

    void Update()
    {
        if (CommonFunction.IsTouchedGUIObjects())
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // Turning the toggle off fires TogEvnt_Setting with false, and that hides OptionRoot.
            Tog_Setting.isOn = false;
        }
    }

    void TogEvnt_Setting(bool state)
    {
        OptionRoot.SetActive(state);
    }

    void TogEvnt_Vibrate(bool state)
    {
        VibratorTool.Instance.SetVibatorState(state);
    }
    void TogEvnt_Sound(bool state)
    {
        SoundManager.Instance.SetSoundState(state);
    }
    void TogEvnt_Music(bool state)
    {
        SoundManager.Instance.SetMusicState(state);
    }
}
