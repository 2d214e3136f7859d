/*
 * Draws objects into a spiral toward its center. An object tagged Player, or anything on the
 * level-target layer, gets its rigidbody put to sleep and a SpiralRotate that FixedUpdate
 * advances. A rotation carrying a ControlPlayer is tracked on its own, so that completion, a new
 * ball or a completed level can end it and hand control back through SetStopMove. Other rotations
 * are removed from the list once completed, and all of them are stopped when the level completes.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace GameLogic.Prop {
    public class Whirlpool : MonoBehaviour {
        private SpiralRotate playerRotate;

        private List<SpiralRotate> spiralRotates = new List<SpiralRotate>();

        private ControlPlayer controlPlayer;

        private LevelManager _lvManager;

        void OnEnable() {
            if (_lvManager == null) {
                _lvManager = MonoSingleton<LevelManager>.Instance;
            }
            // Handlers are added in OnEnable and removed in OnDisable, so they stay attached only
            // while the whirlpool is active.
            _lvManager.OnLevelCompleted += LvComplete;
            _lvManager.OnNewBall += OnNewBall;
        }

        void OnDisable() {
            if (_lvManager != null) {
                _lvManager.OnLevelCompleted -= LvComplete;
                _lvManager.OnNewBall -= OnNewBall;
            }
        }

        private void OnNewBall() {
            KillPlayerRotate();
        }

        private void KillPlayerRotate() {
            if (playerRotate != null) {
                playerRotate.Stop();
                // The player is told to stop whenever its spiral ends, whether by completion, a
                // new ball or level completion.
                controlPlayer.SetStopMove();
                playerRotate = null;
                controlPlayer = null;
            }
        }

        void LvComplete(LevelID lv) {
            KillPlayerRotate();
            for (int i = 0; i < spiralRotates.Count; i++) {
                spiralRotates[i].Stop();
            }
        }

        private void FixedUpdate() {
            if (playerRotate != null) {
                if (playerRotate.IsCompleted) {
                    KillPlayerRotate();
                }
                else {
                    playerRotate.Update();
                }
            }

            // Iterating backwards lets RemoveAt drop finished entries without skipping the next
            // one.
            for (int i = spiralRotates.Count - 1; i >= 0; i--) {
                if (spiralRotates[i].IsCompleted) {
                    spiralRotates.RemoveAt(i);
                }
                else {
                    spiralRotates[i].Update();
                }
            }
        }

        void OnTriggerEnter(Collider other) {
            if (other.CompareTag(Const.Tags.Player)) {
                ControlPlayer player = other.GetComponent<ControlPlayer>();
                if (player != null) {
                    controlPlayer = player;
                    // BeOtherControl hands the player's movement to the spiral until
                    // KillPlayerRotate runs.
                    controlPlayer.BeOtherControl = true;
                    playerRotate = new SpiralRotate(this);
                    playerRotate.DoSpiralRotate(transform, other.transform);
                }
                else {
                    SpiralRotate rotate = new SpiralRotate(this);
                    rotate.DoSpiralRotate(transform, other.transform);
                    spiralRotates.Add(rotate);
                }
                
                Rigidbody rb = other.GetComponent<Rigidbody>();
                if (rb != null) {
                    // Sleeping the rigidbody halts its physics motion while the spiral sets the
                    // position directly.
                    rb.Sleep();
                }
            }
            else if (other.gameObject.layer == Const.LayerName.iLevelTarget) {
                Rigidbody rb = other.GetComponent<Rigidbody>();
                if (rb != null) {
                    rb.Sleep();
                }
                SpiralRotate rotate = new SpiralRotate(this);
                rotate.DoSpiralRotate(transform, other.transform);
                spiralRotates.Add(rotate);
            }
        }
    }
}
