/*
 * Moves the camera between a far and a near position with DOTween and follows a target along z.
 * The field of view is set once in Awake from the screen's height-to-width ratio.
 */
using DG.Tweening;
using UnityEngine;

namespace GameLogic {
    public class FightCamera : MonoSingleton<FightCamera> {
        public Vector3 FarPosition; // 远处位置
        public Vector3 NearPosition; // 前景位置

        private Camera camera;
        private float zOffset; // 和目标的z值的偏移
        private float moveDuration = 0.3f; // 移动所需时间

        private void Awake() {
            transform.position = FarPosition;
            camera = GetComponent<Camera>();

            // 调整不同分辨率下的视野
            camera.fieldOfView = 20.512815f * (Screen.height / (float) Screen.width - 1.78f) + 50;
            // The near z is used as an offset from the target, not as an absolute position.
            zOffset = NearPosition.z;
            
        }

        public void MoveToNearPos() {
            transform.DOMove(NearPosition, moveDuration);
        }

        public void MoveToFarPos() {
            transform.DOMove(FarPosition, moveDuration);
        }

        public void MoveForward(Transform target, bool immediately = false) {
            // With a target at z 10 and a near z of -5, the camera heads to z 5.
            var destZ = target.position.z + zOffset;

            if (immediately) {
                transform.position = new Vector3(transform.position.x, transform.position.y, destZ);
            }
            else {
                // The tweened move takes one second at a constant speed; the immediate branch
                // snaps only z.
                transform.DOMoveZ(destZ, 1f).SetEase(Ease.Linear);
            }
        }
    }
}
