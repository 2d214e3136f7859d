/*
 * Teleports the player from this gate to its linked gate, keeping the height offset and speed but
 * turning the velocity to the linked gate's Direction. The linked gate is set to Transting before
 * the move, so its own trigger ignores the arriving ball; it returns to Free when that ball leaves
 * it. A gate with no linked gate logs a warning in Awake and never acts.
 */
using UnityEngine;

namespace GameLogic.Prop {
    public class TransGate : LevelObject {
        public TransGate RelativeGate;

        public Vector3 Direction = Vector3.forward;

        private bool _invalid;

        private EWorkState _workState = EWorkState.Free;
        public enum EWorkState : byte {
            Free,
            Transting,
        }

        protected override void Awake() {
            base.Awake();
            if(RelativeGate==null){
                _invalid = true;
                Debug.LogWarning("This transGate will not work because of the relativeGate is null");
                return;
            }

        }
        
        public void SetState(EWorkState workState) {
            _workState = workState;
        }

        bool isFromMe;
        void OnTriggerEnter(Collider other) {
            if (_invalid) return;
            if (_workState == EWorkState.Transting) return;

            if (other.gameObject.CompareTag(Const.Tags.Player)) {
                isFromMe = true;
                RelativeGate.SetState(EWorkState.Transting);
                Vector3 pos = RelativeGate.transform.position;
                // Keeps the height relative to the gate: 0.5 above this gate becomes 0.5 above the
                // linked one.
                pos.y = other.transform.position.y - transform.position.y + pos.y;
                other.transform.position = pos;

                //改变方向
                Rigidbody rig = other.gameObject.GetComponent<Rigidbody>();
                // Only the direction changes; a speed of 8 stays 8 along the linked gate's
                // normalized Direction.
                float mag = rig.velocity.magnitude;

                rig.velocity = RelativeGate.Direction.normalized * mag;
            }
        }

        void OnTriggerExit(Collider other) {
            if (_invalid) return;
            if (_workState == EWorkState.Transting) {
                SetState(EWorkState.Free);
                return;
            }
        }
    }


}
