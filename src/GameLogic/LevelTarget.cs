/*
 * Drives one hittable target that ignores everything until WakeUp registers it with the level
 * manager, prepares its colour fade and, half a second later, records its start position. A player
 * hit counts when it is direct, passed on by a target the player already hit, or when a
 * non-movable target is pushed more than 0.1 units. Such a hit fades the target to DeathColor and
 * reports the hit two frames later. After the fade, Update kills it once it slows down, leaves the
 * vertical scene limit or has spent 2 seconds checking. Die shows an effect, hides the object and
 * unregisters it.
 */
using Extension.CustomMono;
using UnityEngine;

namespace GameLogic {
    public class LevelTarget : LevelObject, ILevelSleepObj {
        public bool IsMovable ;
        public Color DeathColor;

        private LevelManager _levelManager;

        private float _checkDieTimer;

        [HideInInspector]
        public Rigidbody Rigidbody;

        private bool dieAnimCompleted;

        /// <summary>
        /// Seconds for the colour fade, and the delay after a hit before death checks begin.
        /// </summary>
        private float _deathColorTimer = 0.4f;

        private bool _isDie;

        [HideInInspector]
        public bool HitReasonIsPlayer;

        private Color _originColor;

        private bool _initPos;

        private Vector3 _originalPos;

        [HideInInspector]
        public bool IsHitting;

        [HideInInspector]
        public SpawnDiamondInfo spawnDiamond;

        private bool _isWakeUp;

        public bool IsSpawnDiamond;

        protected override void Awake() {
            base.Awake();

            Rigidbody = GetComponent<Rigidbody>();
            HitReasonIsPlayer = false;
            _levelManager = MonoSingleton<LevelManager>.Instance;
            _originColor = InitColor.color;
        }

        public void WakeUp() {
            // The start position is recorded 0.5 seconds later, and the push check in Update stays
            // off until then.
            Invoke("InitPos", 0.5f);
            _levelManager.RegisterTarget(this);
            MonoSingleton<GradientByMat>.Instance.PrepareGradient(Renderer, _originColor, DeathColor, _deathColorTimer);
            _isWakeUp = true;
        }

        protected void InitPos() {
            _initPos = true;
            _originalPos = transform.position;
        }

        void Update() {
            if(!_isWakeUp) return;
            // Runs only after the fade timer set in BeenHitByPlayer; _checkDieTimer starts
            // counting then, so the 2-second cap is measured from the end of the fade.
            if (dieAnimCompleted && !_isDie) {
                _checkDieTimer += Time.deltaTime;
                if (Rigidbody.velocity.magnitude <= 0.1f) {
                    Die();
                }
                else if (Mathf.Abs(Rigidbody.position.y) > LevelManager.SceneLimitY) {
                    Die();
                }
                else if(_checkDieTimer > 2f) {
                    Die();
                }
            }
            //不能移动的target移动了一定距离以后相当于被击打了一次
            if (!IsMovable && _initPos && Vector3.Distance(transform.position, _originalPos) > 0.1f) {
                BeenHitByPlayer();
            }
        }

        private void Die() {
            //showDie Effect
            MonoSingleton<EffectPoolManager>.Instance.GetTargetEffectInstance(transform.position);

            _isDie = true;
            // Deactivating stops Update, and _isDie blocks a repeat, so Die runs once per target.
            gameObject.SetActive(false);
            UnregisterThis();
        }

        void OnCollisionEnter(Collision collision) {
            if(!_isWakeUp) return;
            GameObject other = collision.gameObject;

            //play basic Target Hit sound
            if (other.CompareTag(Const.Tags.LevelTarget)) {
                
                MonoSingleton<SoundControl>.Instance.PlayTargetSound();
            }

            if (other.CompareTag(Const.Tags.Player)) {
                
                MonoSingleton<SoundControl>.Instance.PlayTargetSound();
                BeenHitByPlayer();
                return;
            }

            // A collision with a target the player already hit passes the hit on, so a chain of
            // knocked targets all count as player hits.
            LevelTarget levelTarget = other.GetComponent<LevelTarget>();
            if (levelTarget != null) {
                if (levelTarget.HitReasonIsPlayer) {
                    BeenHitByPlayer();
                    return;
                }
            }
        }



        /// <summary>
        /// 被玩家间接/直接碰撞
        /// </summary>
        public void BeenHitByPlayer() {
            if(!_isWakeUp) return;
            // This makes the hit a one-time change: further collisions neither restart the fade
            // nor report another hit.
            if (HitReasonIsPlayer) {
                return;
            }

            IsHitting = true;
            HitReasonIsPlayer = true;
            MonoSingleton<GradientByMat>.Instance.BeginGradient(Renderer, _originColor, DeathColor, _deathColorTimer);
            // Death checks in Update are enabled once the fade duration has passed.
            Scheduler.Instance.AddTimer(_deathColorTimer, false, () => {
                dieAnimCompleted = true;
            });

            //记录被击打次数
            Scheduler.Instance.AddFrame(2, false, SendBeenHit);
        }

        private void UnregisterThis() {
            if (_levelManager != null) {
                _levelManager.UnregisterTarget(this);
            }
        }

        private void SendBeenHit() {
            if (_levelManager != null) {
                _levelManager.TargetBeenHit(this);
            }
        }
    }
}
