/*
 * Test panel that mirrors two sliders into text labels and drives the device vibrator through a
 * Java VibratorActivity instance. The parameterless StartVibrator restarts a coroutine that fires
 * the slider-configured pulse repeatedly, 0.1 seconds apart. The overload with arguments fetches
 * the Java instance on first use and sends a single StartShock call.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TestVibrator : MonoBehaviour
{

    public Slider slider_amplitude;
    public Text text_sider_amplitude;

    public Slider slider_milliseconds;
    public Text text_sider_milliseconds;

    //获取一个VibratorActivity对象
    AndroidJavaClass jc = null;
    AndroidJavaObject jo = null;


    void Start()
    {
        // Fills both labels at startup so they match the sliders' initial values.
        OnValueChange_Sider_amplitude();
        OnValueChange_Sider_milliseconds();
    }


    /// <summary>
    /// 自定义震动频率
    /// </summary>
    public void OnValueChange_Sider_amplitude()
    {
        text_sider_amplitude.text = slider_amplitude.value.ToString();
    }

    /// <summary>
    /// 自定义震动时间
    /// </summary>
    public void OnValueChange_Sider_milliseconds()
    {
        text_sider_milliseconds.text = slider_milliseconds.value.ToString();
    }

    void IniAnroid()
    {
        if (jo == null)
        {
            jc = new AndroidJavaClass("com.plugins.unity.vibrator.VibratorActivity");
            jo = jc.CallStatic<AndroidJavaObject>("getInstance", new object[] { "Main" });
        }
    }

    //以优化的方式开启震动
    public void StartVibrator()
    {
        // Stopping by name first makes a second press restart the burst rather than run two bursts
        // at once.
        StopCoroutine("VibrateBurst");
        StartCoroutine("VibrateBurst");
    }

    IEnumerator VibrateBurst()
    {
        // Slider values are truncated to integers; for example, 12.7 becomes 12 milliseconds.
        long time = (int)slider_milliseconds.value;
        int amplitude = (int)slider_amplitude.value;
        //先让其震动10次
        int count = 9;

        // The loop sends nine pulses over about 0.9 seconds, and the call after it adds a tenth.
        while (count > 0)
        {
            StartVibrator(time, amplitude);
            count--;
            yield return new WaitForSeconds(0.1f);//每隔0.1s调用一次震动
        }

        //最后再震动一次
        StartVibrator(time, amplitude);
    }

    /// <summary>
    /// 快速开启震动
    /// </summary>
    /// <param name="time"> 高电平的时间 </param>
    /// <param name="amplitude"> 频率、振幅 1-255  </param>
    public void StartVibrator(long time, int amplitude)
    {
        IniAnroid();
        jo.Call("StartShock", new object[] { time, amplitude });
    }

    
}
