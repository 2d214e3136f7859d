/*
 * Binds one level's data to its scene object and starts that level when the level manager reports
 * Playing for the matching ID: every child LevelTarget is woken and pooled diamonds are spawned
 * along one randomly chosen path. Awake collects the child targets and bombs and subscribes to the
 * state event. The handler unsubscribes itself after the first match, so each instance starts
 * once. Clean returns still-live diamonds to the effect pool.
 */
using System;
using System.Collections.Generic;
using Assets.Script.RandomTool;
using DG.Tweening;
using GameLogic.Prop;
using UnityEngine;

namespace GameLogic.Config {
    public class LevelDataMono : MonoBehaviour {
        public LevelData data = new LevelData();

        public ELevelDifficulty levelDifficulty;

        [HideInInspector]
        public LevelTarget[] LevelTargets;

        [HideInInspector]
        public Bomb[] LevelBombs;

        [HideInInspector]
        public LevelDiamond[] SmallLevelDiamonds;

        private LevelManager _levelManager;

        /// <summary>
        /// Editor context-menu helper: the ID comes from the second and third underscore-separated
        /// parts of the object name, so "Level_2_5" sets ID (2, 5); fewer parts or non-numeric
        /// parts throw.
        /// </summary>
        [ContextMenu("Set Value")]
        void DefaultSetValue() {
            string[] strs = gameObject.name.Split('_');
            data.ID.SetID(int.Parse(strs[1]), int.Parse(strs[2]));

            // Direct children whose names begin with "D_Path" become the candidate paths in child
            // order; with none, DiamondPath is null and SpawnDiamonds spawns nothing.
            List<GameObject> gos = new List<GameObject>();
            for (int i = 0; i < transform.childCount; i++) {
                Transform child = transform.GetChild(i);
                if (child.name.StartsWith("D_Path")) {
                    gos.Add(child.gameObject);
                }
            }
            if (gos.Count > 0) {
                data.DiamondPath = gos.ToArray();
            }
            else {
                data.DiamondPath = null;
            }
        }

        // Use this for initialization
        void Awake() {
            // OnDestroy removes this handler again, so the manager keeps no reference to a
            // destroyed level.
            _levelManager = MonoSingleton<LevelManager>.Instance;
            LevelTargets = gameObject.GetComponentsInChildren<LevelTarget>();
            LevelBombs = gameObject.GetComponentsInChildren<Bomb>();
            _levelManager.OnLevelStateChange += OnLevelStateChange;
        }

        void OnDestroy() {
            _levelManager.OnLevelStateChange -= OnLevelStateChange;
        }

        public void Clean() {
            RecycleDiamonds();
        }

        private void OnLevelStateChange(ELevelState state) {
            // Only the level whose ID equals the manager's current source ID reacts; the others
            // keep listening.
            if (state == ELevelState.Playing && _levelManager.CurLvSourceID == data.ID) {
                WakeUpTargets();
                SpawnDiamonds();
                // Unsubscribing here keeps a later Playing event from waking targets and spawning
                // diamonds a second time.
                _levelManager.OnLevelStateChange -= OnLevelStateChange;
            }
        }

        private void WakeUpTargets() {
            for (int i = 0; i < LevelTargets.Length; i++) {
                LevelTargets[i].WakeUp();
            }
        }

        void SpawnDiamonds() {
            GameObject[] paths = data.DiamondPath;
            if (paths != null && paths.Length > 0) {
                // Each child transform of the chosen path marks one diamond position, so a path
                // with 6 children spawns 6 diamonds.
                int index = UnityEngine.Random.Range(0, paths.Length);
                Transform path = paths[index].transform;
                SmallLevelDiamonds = new LevelDiamond[path.childCount];
                for (int i = 0; i < path.childCount; i++) {
                    Transform t = MonoSingleton<EffectPoolManager>.Instance.GetDiamondObjInstance(path.GetChild(i).position).transform;
                    LevelDiamond tDiamond = t.GetComponent<LevelDiamond>();
                    // IsRecycle false marks the diamond as live, which RecycleDiamonds checks so
                    // it returns each one to the pool once.
                    tDiamond.IsRecycle = false;
                    SmallLevelDiamonds[i] = tDiamond;
                    // Diamonds start at zero scale and tween to full size over half a second with
                    // an overshooting ease.
                    t.localScale = Vector3.zero;
                    t.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
                }
            }
        }

        private void RecycleDiamonds() {
            if (SmallLevelDiamonds != null && SmallLevelDiamonds.Length > 0) {
                for (int i = 0; i < SmallLevelDiamonds.Length; i++) {
                    if (!SmallLevelDiamonds[i].IsRecycle) {
                        SmallLevelDiamonds[i].IsRecycle = true;
                        MonoSingleton<EffectPoolManager>.Instance.RecycleDiamondObjInstance(
                            SmallLevelDiamonds[i].gameObject);
                    }
                }
                // Clearing the array makes a second Clean a no-op.
                SmallLevelDiamonds = null;
            }
        }

        private void SetTargetDiamond() {
            if (data.DiamondCount > 0) {
                if (data.DiamondCount < LevelTargets.Length) {
                    List<int> list = new List<int>();
                    for (int i = 0; i < LevelTargets.Length; i++) {
                        list.Add(i);
                    }
                    list = RandomHelper.GetRandomList(list);
                    for (int i = 0; i < data.DiamondCount; i++) {
                        LevelTargets[list[i]].IsSpawnDiamond = true;
                    }
                }
                else {
                    for (int i = 0; i < LevelTargets.Length; i++) {
                        LevelTargets[i].IsSpawnDiamond = true;
                    }
                }
            }
        }
    }
}
