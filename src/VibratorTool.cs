/*
 * Singleton that triggers short device vibrations through a Java VibratorActivity and keeps an
 * on/off setting in PlayerPrefs. StartVibrator does not vibrate at once. It stores the request and
 * sets a countdown that Update consumes, so the Java call happens on the next Update. Further
 * requests are ignored until the countdown reaches zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VibratorTool : MonoSingleton<VibratorTool>
{
    AndroidJavaClass jc = null;
    AndroidJavaObject jo = null;

    const string key_VibatorState = "key_VibatorState";
    bool _vibatorState;
    /// <summary>
    /// 0 means idle. 2 means a request is waiting for Update. 1 means it was just sent, and new
    /// requests still wait one more frame.
    /// </summary>
    int _needVivrate = 0;
    long _time;
    int _amplitude;

    void Awake()
    {
        _vibatorState = LoadVibatorState();

        IniAnroid();
        _needVivrate = 0;
    }

    //获取一个VibratorActivity对象
    void IniAnroid()
    {
        
        if (jo == null)
        {
            jc = new AndroidJavaClass("com.plugins.unity.vibrator.VibratorActivity");
            jo = jc.CallStatic<AndroidJavaObject>("getInstance", new object[] { "Main" });            
        }
    }

    /// <summary>
    /// 快速开启震动
    /// </summary>
    /// <param name="time">默认10毫秒振动</param>
    /// <param name="amplitude"> 频率，默认 1 </param>
    public void StartVibrator(long time = 10, int amplitude = 1)
    {
        if (!_vibatorState)
            return;

        // Requests made while a pulse is pending, or in the frame after it, are dropped rather
        // than queued; for example, two calls in one frame give one vibration.
        if (_needVivrate > 0)
            return;

        // The time and amplitude are kept for Update, which vibrates with them.
        _time = time;
        _amplitude = amplitude;
        _needVivrate = 2;
    }

    void SetVibrator(long time = 10, int amplitude = 1)
    {
        IniAnroid();
        jo.Call("StartShock", new object[] { time, amplitude });
    }

    void Update()
    {
        if (_needVivrate > 0)
        {
            if (_needVivrate == 2)
            {
                // The Java call is made only on the frame the counter reads 2, so each request
                // vibrates once.
                SetVibrator(_time, _amplitude);
            }
            _needVivrate--;
        }
    }

    //游戏状态设置开启，关闭
    public void SetVibatorState(bool state)
    {
        _vibatorState = state;
        SaveVibatorState();
    }

    public bool GetVibatorState()
    {
        return _vibatorState;
    }

    bool LoadVibatorState()
    {
        // With no saved value, the default of 1 leaves vibration enabled.
        return PlayerPrefs.GetInt(key_VibatorState, 1) == 1;
    }

    void SaveVibatorState()
    {
        PlayerPrefs.SetInt(key_VibatorState, _vibatorState ? 1 : 0);
    }
}
