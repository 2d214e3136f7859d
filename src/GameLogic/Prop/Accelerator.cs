/*
 * Speed pad. When the player enters, it plays the boost animation and remembers the player's
 * rigidbody, then pushes that body by Force on every physics step it stays inside.
 */
using UnityEngine;

namespace GameLogic.Prop
{
    public class Accelerator : LevelObject
    {
        public Vector3 Force;

        private Rigidbody _forceTarget;
        private Animation _anim;
                

        protected override void Awake()
        {
            base.Awake();
            _anim = GetComponentInChildren<Animation>();
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag(Const.Tags.Player))
            {
                _forceTarget = other.GetComponent<Rigidbody>();
                _anim.Play("effect_jiasu");
            }

        }
        void OnTriggerStay(Collider other)
        {
            // Other bodies inside the trigger get no force.
            if (_forceTarget != null && other.GetComponent<Rigidbody>() == _forceTarget)
            {
                // Applied once on each physics step while the player stays inside the trigger.
                _forceTarget.AddForce(Force, ForceMode.Force);
            }
        }

        void OnTriggerExit(Collider other)
        {
            // Any collider leaving clears the target, not only the player.
            _forceTarget = null;
        }
    }
}
