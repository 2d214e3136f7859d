/*
 * Drives the player ball's rigidbody through a shot and decides when the shot is over.
 * FixedUpdate, skipped while the game is not playing or another ball controls this one, caps
 * speed, runs three timers and calls SetStopMove once the ball is slow, idle or out of bounds;
 * that sets the flag StopMove reads and raises BallStopMoveEvnt. Shots go through CheckAddForce,
 * which can let SkillManager wrap the impulse, and SetToOriginalPos restores pose, drag, timers,
 * flags and tails for the next shot. A TextMesh shows the life count, hidden on each shot and
 * shown again through Scheduler.
 */
using System;
using UnityEngine;

namespace GameLogic
{
    public class ControlPlayer : MonoSingleton<ControlPlayer>
    {
        public System.Action<int> OnPlayerLifeChange;
        public GameObject Gobj_SkillTailParent;
        public GameObject Gobj_NormalTailParent;
        public Transform Tran_NormalTailParent;

        public float MaxSpeed = 40;   //最大速度
        public bool BeOtherControl;    //当前球是不是被别的球控制中
        int _life;
        public int Life
        {
            get
            {
                return _life;
            }
            set
            {
                _life = value;
                SetLifeTxt();
                if (OnPlayerLifeChange != null)
                    OnPlayerLifeChange(_life);
            }
        }

        public event System.Action BallStopMoveEvnt;


        ControllBall _controlBall;
        public bool StopMove
        {
            get
            {
                // True only after SetStopMove while ControllBall still reports IsControl.
                return _controlBall.IsControl && _stopMove;
            }
        }
        private Vector3 _originalPosition;
        public Rigidbody Rigidbody
        {
            get
            {
                return _controlBall.Rigidbody;
            }
        }

        protected void Awake()
        {
            _controlBall = GetComponent<ControllBall>();

            _lifeTxt = GetComponentInChildren<TextMesh>();

            // Raises the energy below which the body may sleep, so a slow ball comes to rest
            // sooner.
            Rigidbody.sleepThreshold = 5;

            MonoSingleton<SkillManager>.Instance.OnActiveSkill += OnActiveSkill;
        }

        protected void Start()
        {
            _soundControl = MonoSingleton<SoundControl>.Instance;
        }

        protected void FixedUpdate()
        {
            if (!MonoSingleton<Game>.Instance.IsPlaying)
                return;
            if (BeOtherControl)
                return;

            if (_controlBall.IsControl)
            {
                // In FixedUpdate Time.deltaTime is the fixed step, so both timers count physics
                // seconds under control and start from zero together.
                _controlTimer += Time.deltaTime;
                _noneCollisionTimer += Time.deltaTime;
            }

            if (Rigidbody.velocity.magnitude > MaxSpeed)
            {
                // Keeps the direction and clamps the speed, e.g. 50 becomes 40 with MaxSpeed 40.
                Rigidbody.velocity = Rigidbody.velocity.normalized * MaxSpeed;
            }

            if (_controlTimer > 1)
            {
                if (Rigidbody.velocity.magnitude < 1)
                {
                    // Adds up time spent below speed 1 after the first second; it is not reset
                    // when the ball speeds up again, only by SetToOriginalPos, so slow spells add
                    // together.
                    _lowSpeedTimer += Time.deltaTime;
                }
            }
            if (_lowSpeedTimer > 2)
            {
                // Both timeouts zero the velocity before the check below, so either reaches
                // SetStopMove in the same step: _lowSpeedTimer grows only once _controlTimer
                // passes 1, and _noneCollisionTimer above 3 means _controlTimer is too.
                Rigidbody.velocity = Vector3.zero;
            }

            if (_noneCollisionTimer > 3)
            {
                Rigidbody.velocity = Vector3.zero;
            }

            if (_controlTimer > 1)
            {
                if (Rigidbody.velocity.magnitude <= 0.1f)
                {
                    SetStopMove();
                    return;
                }
                
            }

            // Out of bounds when |y| exceeds LevelManager.SceneLimitY, |x| exceeds 7.5, or z is
            // more than 13 from LevelRoot's z; with LevelRoot at z 100, z 113.5 stops the ball.
            if (Mathf.Abs(transform.position.y) > LevelManager.SceneLimitY || Mathf.Abs(transform.position.x) > 7.5f || transform.position.z > MonoSingleton<LevelManager>.Instance.LevelRoot.transform.position.z + 13 || transform.position.z < MonoSingleton<LevelManager>.Instance.LevelRoot.transform.position.z - 13)
                SetStopMove();
        }

        bool _stopMove;
        public void SetStopMove()
        {
            _stopMove = true;

            if (BallStopMoveEvnt != null)
                BallStopMoveEvnt();

        }

        public void SetOriginalPos(Vector3 pos)
        {
            _originalPosition = pos;

            SetToOriginalPos();
        }

        public void ReActiveControl()
        {
            _controlBall.ReActiveControl();
        }

        public void SetToOriginalPos()
        {
            Rigidbody.Sleep();
            Rigidbody.drag = 0.1f;
            transform.localScale = Vector3.one;
            transform.position = _originalPosition;
            transform.rotation = Quaternion.identity;

            BeOtherControl = false;
            _stopMove = false;

            _controlTimer = 0;
            _lowSpeedTimer = 0;
            _noneCollisionTimer = 0;

            Gobj_SkillTailParent.SetActive(false);
            Gobj_NormalTailParent.SetActive(true);
        }


        float _controlTimer;
        float _lowSpeedTimer;
        float _noneCollisionTimer;
        public void CheckAddForce(Vector3 force)
        {
            // When SkillManager picks a skill for this shot, the impulse is applied from the
            // callback handed to DoSkill rather than directly.
            if (MonoSingleton<SkillManager>.Instance.DoSkillThisTime())
            {
                MonoSingleton<SkillManager>.Instance.DoSkill(force, () =>
                {
                    AddForce(force);
                });
            }
            else {
                AddForce(force);
            }
        }

        void OnActiveSkill() {
            Gobj_SkillTailParent.SetActive(true);
            Gobj_NormalTailParent.SetActive(false);
        }

        void AddForce(Vector3 force) {
            // Impulse changes velocity at once by force divided by mass; the pending life-text
            // reveal is cancelled and the text hidden until a later Life change schedules it
            // again.
            Rigidbody.AddForce(force, ForceMode.Impulse);
            Scheduler.Instance.RemoveFrame(ShowLifeTxt);
            HideLifeTxt();

            if (OnAddForceEvnt != null)
                OnAddForceEvnt();
        }

        TextMesh _lifeTxt;

        SoundControl _soundControl;
        public event System.Action OnAddForceEvnt;
        void  SetLifeTxt()
        {
            // Shows Life plus one, e.g. Life 2 displays 3; a pending ShowLifeTxt is removed before
            // AddFrame adds a new one.
            _lifeTxt.text = (Life + 1).ToString() ;
            Scheduler.Instance.RemoveFrame(ShowLifeTxt);
            Scheduler.Instance.AddFrame(3, false, ShowLifeTxt);
        }

        void ShowLifeTxt()
        {
            _lifeTxt.gameObject.SetActive(true);
        }

        void HideLifeTxt()
        {
            _lifeTxt.gameObject.SetActive(false);
        }
        protected void OnCollisionEnter(Collision collision)
        {
            // Any collision or trigger entry restarts the no-contact timeout; only the two wall
            // tags also get a sound and a hit effect at the first contact point.
            _noneCollisionTimer = 0;
            MonoSingleton<VibratorTool>.Instance.StartVibrator(10, 1);

            var go = collision.gameObject;

            if (go.CompareTag(Const.Tags.BounceWall))
            {
                _soundControl.PlayBounceWallSound();
                ShowCollisionEffect(collision.contacts[0].point);
            }
            else if (go.CompareTag(Const.Tags.NormalWall))
            {
                _soundControl.PlayNormalWallSound();
                ShowCollisionEffect(collision.contacts[0].point);
            }
        }

        void ShowCollisionEffect(Vector3 pos)
        {
            MonoSingleton<EffectPoolManager>.Instance.ShowHitWallEffect(pos);
        }

        protected void OnTriggerEnter(Collider other)
        {
            _noneCollisionTimer = 0;
        }
    }
}
