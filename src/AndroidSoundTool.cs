/*
 * Loads sounds through a Java audio object created over JNI and replays them by a cached integer
 * id. Initialize must run first, because it builds the activity and audio object that every other
 * call uses. LoadSound stores each id that Java returns in _soundMap under the sound's name.
 * PlaySound looks that id up and plays it only while SoundManager reports sound on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class AndroidSoundTool : MonoSingleton<AndroidSoundTool>
{
    private AndroidJavaClass unityActivityClass;
    private AndroidJavaObject activityObj;
    private AndroidJavaObject soundObj;

    private Dictionary<string, int> _soundMap = new Dictionary<string, int>();

    public void Initialize()
    {                                                            
        unityActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activityObj = unityActivityClass.GetStatic<AndroidJavaObject>("currentActivity");
        soundObj = new
        AndroidJavaObject("com.plugins.unity.vibrator.AudioCenter", new object[]
        {10,activityObj});
    }

    public void LoadSound(List<string> soundName, string typeStr = "mp3")
    {
        for (int i = 0; i < soundName.Count; ++i)
        {
            LoadSound(soundName[i], typeStr);
        }
    }

    public int LoadSound(string soundName, string typeStr = "mp3")
    {
        int soundId;
        // The map key is the bare name, so loading the same name again with another typeStr
        // returns the first id.
        if (!_soundMap.ContainsKey(soundName))
        {
            soundId = soundObj.Call<int>("loadSound", new object[] { string.Format("{0}.{1}", soundName, typeStr) });
            _soundMap.Add(soundName, soundId);
        }
        else
        {
            return _soundMap[soundName];
        }

        return soundId;
    }

    public void PlaySound(string soundName, int priority = 1)
    {
        if (!MonoSingleton<SoundManager>.Instance.SoundOn)
            return;

        // A name that was never loaded makes this lookup throw.
        PlaySound(_soundMap[soundName], 1.0f, 1);
    }

    private void PlaySound(int soundId, float volume = 1.0f, int priority = 1)
    {
        soundObj.Call("playSound", new object[] { soundId, volume, priority });
    }
}
