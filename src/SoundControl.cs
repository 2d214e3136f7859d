/*
 * Plays game sound: effects by clip name through AndroidSoundTool, which Start loads as mp3 files
 * by those names, and background music through SoundManager, picking a random track again each
 * time the previous track's length elapses. Target and diamond sounds are throttled: after one
 * plays, further requests are ignored until Update has run twice. Turning music on through
 * SoundManager's state callback starts a new track.
 */
using UnityEngine;
using System;

public class SoundControl : MonoSingleton<SoundControl> {
    public AudioClip[] targetClips;
    public AudioClip normalWallClip;
    public AudioClip bounceWallClip;
    public AudioClip bombClip;
    public AudioClip[] bgmClips;
    public AudioClip lvCompleteSound;
    public AudioClip diamondClip;

    private SoundManager _soundManager;
    // Use this for initialization
    void Start() {
        _soundManager = MonoSingleton<SoundManager>.Instance;
        // Assigning rather than adding replaces any other OnMusicStateChange handler on
        // SoundManager.
        _soundManager.OnMusicStateChange = OnMusicStateChange;
        _needTargetSound = 0;
        _needDiamondSound = 0;
        MonoSingleton<AndroidSoundTool>.Instance.Initialize();
        var list = new System.Collections.Generic.List<string>();
        for (int i = 0; i < targetClips.Length; i++) {
            list.Add(targetClips[i].name);
        }
        list.Add(diamondClip.name);
        list.Add(normalWallClip.name);
        list.Add(bounceWallClip.name);
        list.Add(bombClip.name);
        list.Add(lvCompleteSound.name);
        MonoSingleton<AndroidSoundTool>.Instance.LoadSound(list, "mp3");
    }

    private int _needTargetSound;
    private int _needDiamondSound;

    void Update() {
        if (_needTargetSound > 0) {
            _needTargetSound--;
        }
        if (_needDiamondSound > 0) {
            _needDiamondSound--;
        }

    }

    public void PlayDiamondSound() {
        if(_needDiamondSound>0) return;
        // The counter reaches zero after two Update calls, so a burst of pickups within that span
        // plays one sound.
        _needDiamondSound = 2;
        MonoSingleton<AndroidSoundTool>.Instance.PlaySound(diamondClip.name, 1);
    }

    public void PlayTargetSound() {
        if(_needTargetSound >0) return;
        _needTargetSound = 2;
        // Picks one of targetClips at random, so the array needs at least one clip.
        AudioClip aClip = targetClips[UnityEngine.Random.Range(0, targetClips.Length)];
        MonoSingleton<AndroidSoundTool>.Instance.PlaySound(aClip.name, 1);
    }

    public void PlayNormalWallSound() {
        MonoSingleton<AndroidSoundTool>.Instance.PlaySound(normalWallClip.name, 2);
    }

    public void PlayBounceWallSound() {
        MonoSingleton<AndroidSoundTool>.Instance.PlaySound(bounceWallClip.name, 2);
    }

    public void PlayBombSound() {
        MonoSingleton<AndroidSoundTool>.Instance.PlaySound(bombClip.name, 2);
    }

    public void PlayBgm() {
        PlayBgmRandom();
    }
    float bgmLength = 1f;
    private void PlayBgmRandom() {
        int index = UnityEngine.Random.Range(0, bgmClips.Length);
        _soundManager.PlayMusic(bgmClips[index]);
        bgmLength = bgmClips[index].length;
        // One frame later a timer is set to the chosen clip's length, and it runs PlayBgmRandom
        // again when that track should end.
        Scheduler.Instance.AddFrame(1, false, AddBgmTimer);
    }

    private void AddBgmTimer() {
        // One track timer at a time: a chain started again by the music switch replaces the old.
        Scheduler.Instance.RemoveTimer(PlayBgmRandom);
        Scheduler.Instance.AddTimer(bgmLength, false, PlayBgmRandom);
    }

    public void PlayCompleteSound() {
        MonoSingleton<AndroidSoundTool>.Instance.PlaySound(lvCompleteSound.name, 3);
    }

    void OnMusicStateChange(bool state) {
        if (state) {
            PlayBgm();
        }
    }
}
