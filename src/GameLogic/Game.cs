/*
 * Routes game flow between LevelManager, the fight camera and the UI: starting, reviving, winning,
 * advancing, losing, skipping and restarting a level. It also keeps a list of IGameBehaviour
 * objects whose adds and removes are queued while the loop flag is set and applied later by
 * DelayedRegister. LevelManager is cached in Awake, so these methods, and IsPlaying, rely on Awake
 * having already run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameLogic {
    public class Game : MonoSingleton<Game> {
        /// <summary>
        /// Holds the reward of the last won stage for the win screen to read.
        /// </summary>
        public int StageDiamond;
        
        private LevelManager _levelManager;
        
        private List<IGameBehaviour> _gameBehaviours = new List<IGameBehaviour>();
        private bool _loopingThroughGameBehaviours;
        private List<IGameBehaviour> _gamebehavioursToUnregister = new List<IGameBehaviour>();
        private List<IGameBehaviour> _gamebehavioursToRegister = new List<IGameBehaviour>();

        /// <summary>
        /// True only while LevelManager reports the Playing state.
        /// </summary>
        public bool IsPlaying => _levelManager.LevelState == ELevelState.Playing;

        private void Awake() {
            _levelManager = MonoSingleton<LevelManager>.Instance;
        }

        public void FirstLoadGame() {
            _levelManager.LoadLevel(true);
        }

        public void StartGame() {
            MonoSingleton<FightCamera>.Instance.MoveToNearPos();
            MonoSingleton<UIManager>.Instance.Open("GameUI");
            MonoSingleton<UIManager>.Instance.Close("GameOverUI");
            _levelManager.StartLevel(-2f);
        }

        public void Revive() {
            MonoSingleton<UIManager>.Instance.Open("GameUI");
            MonoSingleton<UIManager>.Instance.Close("GameOverUI");
            _levelManager.Revive();
        }

        public void WinStage(int rewardDiamond) {
            // The reward is stored before the win panel opens, so the panel sees the new value.
            StageDiamond = rewardDiamond;
            MonoSingleton<UIManager>.Instance.Open("GameWinUI");
        }

        public void NextLevel() {
            MonoSingleton<UIManager>.Instance.Close("GameWinUI");
            _levelManager.ToNextLevel(false);
        }

        public void GameOver() {
            MonoSingleton<UIManager>.Instance.Open("GameOverUI");
        }

        public void SkipLevel() {
            _levelManager.SkipLevel();
        }

        public void Restart() {
            _levelManager.RestartLevel();
        }

        public void Register(IGameBehaviour gameBehaviour) {
            // While the list is being looped over it is not changed; the object waits in a pending
            // list instead.
            if (_loopingThroughGameBehaviours) {
                _gamebehavioursToRegister.Add(gameBehaviour);
            }
            else {
                _gameBehaviours.Add(gameBehaviour);
            }
        }

        public void Unregister(IGameBehaviour gameBehaviour) {
            if (_loopingThroughGameBehaviours) {
                _gamebehavioursToUnregister.Add(gameBehaviour);
            }
            else {
                _gameBehaviours.Remove(gameBehaviour);
            }
        }

        private void DelayedRegister() {
            if (_loopingThroughGameBehaviours) {
                return;
            }

            // Queued adds are applied before queued removes, so an object both registered and
            // unregistered in one pass ends up removed.
            foreach (var gameBehaviour in _gamebehavioursToRegister) {
                _gameBehaviours.Add(gameBehaviour);
            }

            _gamebehavioursToRegister.Clear();
            foreach (var gameBehaviour in _gamebehavioursToUnregister) {
                _gameBehaviours.Remove(gameBehaviour);
            }

            _gamebehavioursToUnregister.Clear();
        }
    }
}
