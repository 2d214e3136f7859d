// Stand-in for the Java vibration plug-in com.plugins.unity.vibrator.VibratorActivity:
// getInstance and StartShock print.
using UnityEngine;

namespace Android
{
    [JavaClass("com.plugins.unity.vibrator.VibratorActivity")]
    public class VibratorActivity
    {
        public static VibratorActivity getInstance(string gameObjectName)
        {
            Engine.Print("[vibrate] getInstance " + gameObjectName);
            return new VibratorActivity();
        }

        public void StartShock(long milliseconds, int amplitude) { Engine.Print("[vibrate] " + milliseconds + " " + amplitude); }
    }
}
