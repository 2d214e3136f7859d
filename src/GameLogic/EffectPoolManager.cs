/*
 * Keeps one GameObjPool per effect prefab and hands out pooled instances at a given world
 * position. Timed effects are returned to their pool by a Scheduler timer; FirstSetup.Update calls
 * Scheduler.Instance.Update each frame. The diamond object has no timer and stays out until
 * RecycleDiamondObjInstance is called.
 */
using Extension.Pool;
using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// 特效/物体池管理器
    /// </summary>
    public class EffectPoolManager : MonoSingleton<EffectPoolManager>
    {
        public GameObject TargetEffect;
        public GameObject BombEffect;
        public GameObject HitWallEffect;
        public GameObject DiamondEffect;
        public GameObject DiamondObj;
        
        private GameObjPool _targetEffectPool;
        private GameObjPool _bombEffectPool;
        private GameObjPool _hitWallEffectPool;
        private GameObjPool _diamondEffectPool;
        private GameObjPool _diamondObjPool;

        private Scheduler _scheduler;

        /// <summary>
        /// Pools are built from the inspector prefabs in Awake, so the prefab fields must be
        /// assigned before the object wakes.
        /// </summary>
        private void Awake() {
            _targetEffectPool = new GameObjPool(TargetEffect, 30);
            _bombEffectPool = new GameObjPool(BombEffect, 5);
            _hitWallEffectPool = new GameObjPool(HitWallEffect, 20);
            _diamondEffectPool = new GameObjPool(DiamondEffect, 30);
            _diamondObjPool = new GameObjPool(DiamondObj, 10);
            _scheduler = Scheduler.Instance;
        }


        public GameObject GetDiamondObjInstance(Vector3 pos)
        {
            var trans = _diamondObjPool.Spawn(true).transform;
            // Detaching from any parent means the position set next is in world space.
            trans.SetParent(null);
            trans.position = pos;
            
            return trans.gameObject;
        }
        
        /// <summary>
        /// The caller must return the diamond object here; it is not recycled on its own.
        /// </summary>
        public void RecycleDiamondObjInstance(GameObject go)
        {
            _diamondObjPool.Recycle(go);
        }
        
        // diamond特效，销毁时间
        public GameObject GetDiamondEffectInstance(Vector3 pos)
        {
            return GetPoolInstance(_diamondEffectPool, pos, 2.5f);
        }
        
        // 子弹到达目标后特效，销毁时间2秒
        public GameObject GetTargetEffectInstance(Vector3 pos)
        {
            return GetPoolInstance(_targetEffectPool, pos, 2f);
        }
        
        // 爆炸特效
        public GameObject GetBombEffectInstance(Vector3 pos)
        {
            return GetPoolInstance(_bombEffectPool, pos, 2f);
        }

        // 碰到目标后在墙上显示的射击点
        public void ShowHitWallEffect(Vector3 pos)
        {
            // Only x and z are kept; the height is fixed at -0.51 whatever pos.y is.
            GetPoolInstance(_hitWallEffectPool, new Vector3(pos.x, -0.51f, pos.z), 2f);
        }

        // 给回收池取物体
        private GameObject GetPoolInstance(GameObjPool pool, Vector3 pos, float timer, Transform parent = null)
        {
            var trans = pool.Spawn(true).transform;
            trans.SetParent(parent);
            trans.position = pos;
            // The lambda captures this pool and transform, so each spawn schedules its own
            // one-shot recycle after timer seconds.
            _scheduler.AddTimer(timer, false, () => { pool.Recycle(trans.gameObject); });
            return trans.gameObject;
        }
    }
}
