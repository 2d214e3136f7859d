/*
 * Test component that builds the Java audio object and loads every name in AllSound with an .ogg
 * extension. It keeps the returned ids by index so that Play and Unload can address them. LoadAll
 * must run before any other call, because the static soundObj it sets is used by all of them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TestSound : MonoBehaviour
{
    public static AndroidJavaClass unityActivityClass;
    public static AndroidJavaObject activityObj;
    private static AndroidJavaObject soundObj;
    public string[] AllSound;

    public int[] allSoundIdx;

    public void LoadAll()
    {
        unityActivityClass = new
       AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activityObj =
       unityActivityClass.GetStatic<AndroidJavaObject>("currentActivity");
        soundObj = new
        AndroidJavaObject("com.plugins.unity.vibrator.AudioCenter", new object[]
       {5,activityObj});
        // The array is rebuilt on each LoadAll, so ids from an earlier call are dropped.
        allSoundIdx = new int[AllSound.Length];
        for (int i = 0; i < AllSound.Length; ++i)
        {
            Debug.Log(AllSound[i]);
            allSoundIdx[i] = loadSound(AllSound[i] + ".ogg");
            Debug.Log(allSoundIdx[i]);
        }
    }

    public static void playSound(int soundId, float volume)
    {
        soundObj.Call("playSound", new object[] { soundId, volume });
    }

    public static int loadSound(string soundName)
    {
        return soundObj.Call<int>("loadSound", new object[] { soundName });
    }

    public static void unloadSound(int soundId)
    {
        soundObj.Call("unloadSound", new object[] { soundId });
    }

    public void Play(int idx)
    {
        // idx follows AllSound order; for example, Play(0) plays the id loaded for AllSound[0] at
        // volume 1.
        playSound(allSoundIdx[idx], 1);
    }

    public void Unload(int idx)
    {
        unloadSound(allSoundIdx[idx]);
    }
}
