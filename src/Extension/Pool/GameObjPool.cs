/*
 * Pools clones of a template GameObject under a shared hidden container. The static constructor
 * finds or builds a persistent root with an inactive Container child and a Cleaner child, so every
 * pool parks its objects in one place that survives scene loads. Each pool clones its template
 * into the container and prewarms maxCount copies. It hands them out from a stack in Spawn and
 * takes them back in Recycle. On ClearPool it passes the template and stored copies to the cleaner
 * for staggered destruction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Extension.Pool
{
    public class GameObjPool
    {
        public static  readonly Transform        PoolContainer;
        public static readonly GameObjPoolCleaner PoolCleaner;
        
        static GameObjPool()
        {
            var objPool = GameObject.Find("/GameObjPool");
            if (objPool == null)
            {
                objPool   = new GameObject("GameObjPool");
                var poolTrans = objPool.transform;
                
                var containerObj = new GameObject("Container");
                containerObj.transform.SetParent(poolTrans);
                // The container stays inactive, so every pooled clone and the template sit
                // inactive in the hierarchy until a caller reparents them.
                containerObj.SetActive(false);
                PoolContainer = containerObj.transform;
                
                var cleanerObj = new GameObject("Cleaner");
                cleanerObj.transform.SetParent(poolTrans);
                PoolCleaner = cleanerObj.AddComponent<GameObjPoolCleaner>();
            }
            else
            {
                var poolTrans = objPool.transform;
                PoolContainer = poolTrans.Find("Container");
                PoolCleaner = poolTrans.Find("Cleaner").GetComponent<GameObjPoolCleaner>();
            }
            Object.DontDestroyOnLoad(objPool);
        }
        protected int mMaxCount = 0;

        protected int mSpawnedCount = 0;

        protected GameObject mTemplete;

        protected Stack<GameObject> mPool = new Stack<GameObject>();

        public GameObjPool(GameObject temp, int maxCount = 0)
        {
            mMaxCount = maxCount;
            // The template is itself a clone parked in the container, so later edits to the
            // passed-in prefab don't reach this pool.
            mTemplete = InstantiatePoolObj(temp);

            for (var i = 0; i < mMaxCount; i++)
                mPool.Push(InstantiatePoolObj());
        }
        /// <summary>
        /// Spawned objects remain children of the inactive container; the caller has to reparent
        /// them before they show.
        /// </summary>
        public GameObject Spawn(bool createIfEmpty = true)
        {
            GameObject go = null;
            if (mPool.Count > 0)
            {
                go = mPool.Pop();
                if (go == null && createIfEmpty)
                    go = InstantiatePoolObj();
                mSpawnedCount++;
            }
            else if (createIfEmpty)
            {
                go = InstantiatePoolObj();
                mSpawnedCount++;
            }

            return go;
        }
        
        public bool Recycle(GameObject obj)
        {
            if (obj == null) return false;
            mSpawnedCount--;

            // A maxCount of 0 means no cap; otherwise returns beyond the cap are destroyed.
            if (mPool.Count >= mMaxCount && mMaxCount > 0)
            {
                GameObject.Destroy(obj);
                return false;
            }

            obj.transform.SetParent(PoolContainer);
            obj.transform.position = Vector3.left * 10000;
            mPool.Push(obj);
            return true;
        }

        public void ClearPool()
        {
            // Destruction is deferred to the cleaner, which drains this pool's stack and leaves it
            // empty.
            PoolCleaner.AddToDestroyList(mTemplete);
            PoolCleaner.AddToDestroyList(mPool);
        }

        #region private methods
        GameObject InstantiatePoolObj(GameObject temp)
        {
            return GameObject.Instantiate(temp, PoolContainer);
        }
        GameObject InstantiatePoolObj()
        {
            return GameObject.Instantiate(mTemplete, PoolContainer);
        }
        #endregion
    }
}
