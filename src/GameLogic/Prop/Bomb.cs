/*
 * Bomb prop that explodes once. It hides itself, marks targets in range as hit and pushes them.
 * About 0.2 seconds later it sets off other bombs and collects diamonds within the same radius, so
 * bombs can chain. The once-only flag stops a chain from looping back.
 */
using UnityEngine;

namespace GameLogic.Prop
{
    public class Bomb : LevelObject
    {
        /// <summary>
        /// 多少米以内的物体都要受到影响
        /// </summary>
        [Tooltip("多少米以内的物体都要受到影响")]
        public float Radius = 1f;
        /// <summary>
        /// 爆炸力
        /// </summary>
        [Tooltip("爆炸力")]
        public float Power = 1f;

        [Tooltip("竖直爆炸力")]
        public float HPower = 1f;

        private LevelManager _levelManager;
        private bool _didboom;

        private float sqrRadius;

        protected override void Awake()
        {
            base.Awake();
            // Fixed at Awake, so later Radius changes reach the target check but not the chain
            // checks.
            sqrRadius = Radius * Radius;
            _didboom = false;
            _levelManager = LevelManager.Instance;
        }

        void OnDestroy()
        {
        }

        /// <summary>
        /// Fires on any collider entering, not only the player.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            TriggerBoom();
        }

        /// <summary>
        /// 被触碰时触发炸弹的方法
        /// </summary>
        public void TriggerBoom()
        {
            if (_didboom)//如果之前已经触发过了，保证只能触发一次
                return;
            SoundControl.Instance.PlayBombSound();
            _didboom = true;
            EffectPoolManager.Instance.GetBombEffectInstance(transform.position);
            gameObject.SetActive(false);//破碎动画后，隐藏炸弹

            //获取场景里所有的目标
            var targets = _levelManager.LevelTargets;

            foreach (LevelTarget item in targets)
            {
                //获取目标跟炸弹的距离
                var dist = item.transform.position - transform.position;
                
                float adist = dist.magnitude;
                // Distance is measured between transform positions; a target exactly Radius away
                // is included.
                if (adist <= Radius )
                {
                    //通知关卡管理器目标受到影响
                    item.BeenHitByPlayer();
                    //给目标添加一个爆炸力
                    item.Rigidbody.AddExplosionForce(Power, transform.position, Radius, HPower);
                    
                }
            }
            // The delay staggers chained explosions by 0.2 seconds per link.
            Invoke("DelayTriggerBomb", 0.2f);
        }

        /// <summary>
        /// Compares squared distances against sqrRadius: with Radius 2, a bomb 1.5 away gives 2.25
        /// ≤ 4 and is triggered. A bomb that has already exploded, including the one that set this
        /// one off, returns at once.
        /// </summary>
        void DelayTriggerBomb()
        {
            //检测所有其他炸弹 是否在此次爆炸半径内 炸弹：若在此次爆炸半径内，则触发 钻石 ：达到一定的接触范围则触发加金币
            Bomb[] LevelBombs = LevelManager.Instance.LevelBombs;
            if(LevelBombs!=null && LevelBombs.Length>0)
            {
                for (int i = 0; i < LevelBombs.Length; i++)
                {
                    if(LevelBombs[i] != this)
                    {
                        var dist = LevelBombs[i].transform.position - transform.position;
                        float sqrDis = dist.sqrMagnitude;

                        if (sqrDis <= sqrRadius)
                        {
                            LevelBombs[i].TriggerBoom();
                        }
                    }
                }
            }


            // Diamonds in range are collected as if the player had touched them, each adding one
            // diamond.
            LevelDiamond[] SmallLevelDiamonds = LevelManager.Instance.SmallLevelDiamonds;
            if(SmallLevelDiamonds!=null && SmallLevelDiamonds.Length>0)
            {
                for (int i = 0; i < SmallLevelDiamonds.Length; i++)
                {
                    var dist = SmallLevelDiamonds[i].transform.position - transform.position;
                    float sqrDis = dist.sqrMagnitude;
                    if (sqrDis <= sqrRadius)
                    {
                        SmallLevelDiamonds[i].TriggerDiamond();
                    }
                }
            }
        }
    }   
}
