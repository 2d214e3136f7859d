/*
 * Owns two child AudioSources, one for one-shot effects and one for looping music, and persists an
 * on/off flag for each in PlayerPrefs. Init must run before playback because it creates the
 * sources and loads the flags. Turning a channel off mutes its source, so music that is already
 * playing keeps its position.
 */
using UnityEngine;

public class SoundManager : MonoSingleton<SoundManager>
{
    AudioSource _soundSource;
    AudioSource _musicSource;

    public System.Action<bool> OnMusicStateChange;
    public bool SoundOn { get; private set; }

    public bool MusicOn { get; private set; }

    const string key_soundstate = "key_soundstate";
    const string key_musicstate = "key_musicstate";

    public override void Init()
    {
        base.Init();
        _soundSource = InstantiateSource("_soundSource");
        _musicSource = InstantiateSource("_musicSource");
        LoadSoundState();
        LoadMusicState();
    }

    public void PlayOneShot(AudioClip clip)
    {
        if (!SoundOn)
            return;
        _soundSource.PlayOneShot(clip);
    }

    public void PlayOneShot(string name)
    {
    }

    /// <summary>
    /// While music is off the clip is not assigned, so turning music back on does not start it; a
    /// new PlayMusic call is needed.
    /// </summary>
    public void PlayMusic(AudioClip clip)
    {
        if (!MusicOn)
            return;
        _musicSource.loop = true;
        _musicSource.clip = clip;
        _musicSource.Play();
    }

    public void SetSoundState(bool isOn)
    {
        SoundOn = isOn;
        SetSoundSourceState();
        SaveSoundState();
    }

    /// <summary>
    /// Unlike SetSoundState, this also notifies OnMusicStateChange listeners after saving.
    /// </summary>
    public void SetMusicState(bool isOn)
    {
        MusicOn = isOn;
        SetMusicSourceState();
        SaveMusicState();
        if (OnMusicStateChange != null)
        {
            OnMusicStateChange.Invoke(isOn);
        }
    }

    #region 内部实现
    void SetSoundSourceState()
    {
        _soundSource.mute = !SoundOn;
    }

    void SetMusicSourceState()
    {
        _musicSource.mute = !MusicOn;
    }

    AudioSource InstantiateSource(string str)
    {
        GameObject go = new GameObject(str);
        go.transform.SetParent(this.transform);
        return go.AddComponent<AudioSource>();
    }

    void LoadSoundState()
    {
        // Flags are stored as 1 or 0, and a missing key reads as 1, so both channels start on for
        // a new player. Any other stored value counts as off.
        SoundOn = PlayerPrefs.GetInt(key_soundstate, 1) == 1;
        SetSoundSourceState();
    }

    void SaveSoundState()
    {
        PlayerPrefs.SetInt(key_soundstate, SoundOn ? 1 : 0);
    }
    void LoadMusicState()
    {
        MusicOn = PlayerPrefs.GetInt(key_musicstate, 1) == 1;
        SetMusicSourceState();
    }
    void SaveMusicState()
    {
        PlayerPrefs.SetInt(key_musicstate, MusicOn ? 1 : 0);
    }

    #endregion

}
