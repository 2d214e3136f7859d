/*
 * Drives a launched clone ball. AddForce resets its per-launch state, reads the max speed from the
 * ControlPlayer singleton and applies an instant velocity change. Collisions trigger vibration
 * plus a wall-specific sound and a hit effect. KillSelf hands the object back to SkillManager for
 * removal.
 */
using UnityEngine;
using DG.Tweening;

namespace GameLogic
{
    public class ClonePlayer : MonoBehaviour
    {
        private Rigidbody _rigidBody;
        public Rigidbody Rigidbody
        {
            get
            {
                // Looked up once on first access and cached.
                if (_rigidBody == null) _rigidBody = GetComponent<Rigidbody>();
                return _rigidBody;
            }
        }
        private bool _stopMove;
        private float _controlTimer;
        private float _lowSpeedTimer;
        private float _noneCollisionTimer;
        private float _maxSpeed;
        private bool _isControl;

        public void AddForce(Vector3 force)
        {
            _isControl = true;
            _stopMove = false;
            _controlTimer = 0;
            _lowSpeedTimer = 0;
            _noneCollisionTimer = 0;
            _maxSpeed = 
                MonoSingleton<ControlPlayer>.Instance.MaxSpeed;
            // VelocityChange ignores mass, so force is the exact change in velocity.
            Rigidbody.AddForce(force, ForceMode.VelocityChange);
        }
        private void FixedUpdate()
        {
        }

        void KillSelf()
        {
            MonoSingleton<SkillManager>.Instance.KillSkillObj(gameObject);
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Vibration fires on every collision, not only on tagged walls.
            MonoSingleton<VibratorTool>.Instance.StartVibrator(10, 1);
            var obj = collision.gameObject;
            // Both wall tags show the effect at the first contact point; other tags get only the
            // vibration.
            if (obj.CompareTag(Const.Tags.BounceWall))
            {            // play collision sound
                MonoSingleton<SoundControl>.Instance.PlayBounceWallSound();
                // show collision effect
                ShowCollisionEffect(collision.contacts[0].point);
            }
            else if (obj.CompareTag(Const.Tags.NormalWall))
            {
                // play collision sound
                MonoSingleton<SoundControl>.Instance.PlayNormalWallSound();
                // show collision effect
                ShowCollisionEffect(collision.contacts[0].point);
            }
        }

        private void ShowCollisionEffect(Vector3 pos)
        {
            MonoSingleton<EffectPoolManager>.Instance.ShowHitWallEffect(pos);
        }
        
    }

}
