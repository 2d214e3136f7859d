/*
 * Runs the multi-ball skill. Target hits fill an energy meter by the configured step up to
 * MaxEnergy, and a full meter lets the player arm the skill before launching. The launch code then
 * calls DoSkill, which holds the player kinematic on its own layer and fires pooled clone balls
 * 0.1 seconds apart with scattered forces. After that it restores the player and runs the
 * callback. Clones are recycled when the next ball starts. Initialize needs ConfigManger,
 * ControlPlayer and LevelManager ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Extension.Pool;
using GameLogic;
using UnityEngine;

public class SkillManager : MonoSingleton<SkillManager> {
    public bool IsDoingSkill ;

    [SerializeField]
    private GameObject ClonePlayerObj;

    private ControlPlayer _controlPlayer;

    private GameObjPool _objPool;

    private Action _doSkillCallback;

    public int MaxEnergy;

    private int _curEnergy;


    public Action OnEnergyChange;
    public int CurEnergy {
        get { return _curEnergy; }
        // Every assignment raises OnEnergyChange; writing _curEnergy directly, as Initialize and
        // FirstSetupGiveSkill do, does not.
        set {
            _curEnergy = value;
            if (OnEnergyChange != null) {
                OnEnergyChange();
            }
        } 
    }

    public bool IsEnergyFull {
        get { return CurEnergy >= MaxEnergy; }
    }

    //Active Skill By Player
    private bool _activeSkill;

    public Action OnActiveSkill;

    private int _collectSpeed = 1;	

    private List<GameObject> _skillObjs = new List<GameObject>();

    private bool _ballIsOut;

    private string key_FirstSetupGiveSkill = "key_FirstSetupGiveSkill";

    public void Initialize() {
        _controlPlayer = MonoSingleton<ControlPlayer>.Instance;
        _objPool = new GameObjPool(ClonePlayerObj, Singleton<ConfigManger>.Instance.GameParam.SkillSpawnBallCount);
        MaxEnergy = Singleton<ConfigManger>.Instance.GameParam.FullEnergyCount;
        _collectSpeed = Singleton<ConfigManger>.Instance.GameParam.CollectEnergySpeed;
        _curEnergy = 0;
        _activeSkill = false;
        FirstSetupGiveSkill();
        MonoSingleton<LevelManager>.Instance.OnNewBall += OnNewBall;
        MonoSingleton<LevelManager>.Instance.OnTargetBeenHit += OnTargetBeenHit;
        MonoSingleton<ControlPlayer>.Instance.OnAddForceEvnt += OnAddForce;
    }

    private void ClearProgress() {
        CurEnergy = 0;
    }

    void OnTargetBeenHit(int count) {
        if (CurEnergy < MaxEnergy) {
            // The step is added, then clamped through the property so listeners fire once: at 9 of
            // 10 with step 3 the meter reads 10.
            _curEnergy += _collectSpeed;
            CurEnergy = Mathf.Min(_curEnergy, MaxEnergy);
        }
    }

    void OnAddForce() {
        _ballIsOut = true;
    }

    void OnNewBall() {
        if (_skillObjs.Count > 0) {
            for (int i = 0; i < _skillObjs.Count; i++) {
                KillSkillObj(_skillObjs[i]);
            }
            _skillObjs.Clear();
        }

        _ballIsOut = false;
    }

    public void GiveFullEnergy() {
        CurEnergy = MaxEnergy;
    }

    public void ActiveSkill() {
        // Arming needs play in progress, the ball not yet launched, no skill running or armed, and
        // a full meter; arming empties the meter at once.
        if(!Game.Instance.IsPlaying ||_ballIsOut) return;
        if (IsDoingSkill || _activeSkill|| CurEnergy < MaxEnergy) return;
        _activeSkill = true;
        if (OnActiveSkill != null) {
            OnActiveSkill();
        }
        ClearProgress();
    }

    //Prepare to do the real actions
    public bool DoSkillThisTime() {
        // True only between arming and DoSkill, so a second DoSkill for the same arming returns
        // early.
        return _activeSkill && !IsDoingSkill;
    }

    public void DoSkill(Vector3 force ,Action callback) {
        if (!DoSkillThisTime()) {
            return;
        }
        _activeSkill = false;
        IsDoingSkill = true;
        // The player is moved to the InSkill layer and made kinematic, so physics does not move it
        // while the clones launch.
        _controlPlayer.gameObject.layer = LayerMask.NameToLayer(Const.LayerName.InSkill);
        _controlPlayer.Rigidbody.isKinematic = true;
        _doSkillCallback = callback;
        StartCoroutine(LaunchClones(force));
    }

    //need Kill Cloned skill obj
    public void KillSkillObj(GameObject go) {
        // Only objects this manager spawned go back to the pool; anything else is logged and
        // destroyed.
        if (_skillObjs.Contains(go)) {
            _objPool.Recycle(go);
        }
        else {
            Debug.LogError("Killing obj not from skill!");
            Destroy(go);
        }
    }

    IEnumerator LaunchClones(Vector3 force) {
        WaitForSeconds wait = new WaitForSeconds(0.1f);
        // One fewer clone than the configured count: a count of 5 launches 4 clones over about 0.4
        // seconds before the player is restored.
        int count = Singleton<ConfigManger>.Instance.GameParam.SkillSpawnBallCount - 1;
        for (int i = 0; i < count; i++) {
            LaunchClone(force);
            yield return wait;
        }

        _controlPlayer.gameObject.layer = LayerMask.NameToLayer(Const.LayerName.Player);
        _controlPlayer.Rigidbody.isKinematic = false;
        IsDoingSkill = false;
        if (_doSkillCallback != null) {
            _doSkillCallback();
            _doSkillCallback = null;
        }
    }

    void LaunchClone(Vector3 force) {
        float scatter = 10f;
        // x and z each vary by up to 10 either way while y is kept, so (0, 5, 30) becomes anything
        // from (-10, 5, 20) to (10, 5, 40).
        Vector3 randomForce = new Vector3(UnityEngine.Random.Range(force.x - scatter, force.x + scatter), force.y,
            UnityEngine.Random.Range(force.z - scatter, force.z + scatter));
        
        GameObject go = _objPool.Spawn(true);
        _skillObjs.Add(go);
        ClonePlayer player = go.GetComponent<ClonePlayer>();
        // Each pooled clone is detached from its parent and given the player's position, rotation
        // and unit scale before activation.
        go.transform.SetParent(null);
        player.transform.position = _controlPlayer.transform.position;
        player.transform.rotation = _controlPlayer.transform.rotation;
        player.transform.localScale = Vector3.one;
        go.SetActive(true);
        player.AddForce(randomForce);
    }

    private void FirstSetupGiveSkill() {
        // Setting the key to 1 limits the free full meter to the first Initialize whose
        // PlayerPrefs lack the key.
        if (PlayerPrefs.GetInt(key_FirstSetupGiveSkill, 0) != 1) {//First time setup will give up one Energy
            _curEnergy = MaxEnergy;
            PlayerPrefs.SetInt(key_FirstSetupGiveSkill,1);
        }
    }
}
