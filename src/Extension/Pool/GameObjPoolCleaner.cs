/*
 * Destroys queued GameObjects one per frame, so clearing a large pool spreads the cost over many
 * frames instead of a single spike; null entries are ignored on queueing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Extension.Pool
{
    public class GameObjPoolCleaner : MonoBehaviour
    {
        private Stack<GameObject> _destroyList = new Stack<GameObject>();

        public void AddToDestroyList(GameObject go)
        {
            if (go == null) return;
            _destroyList.Push(go);
        }

        public void AddToDestroyList(Stack<GameObject> gos)
        {
            if (gos == null) return;
            while (gos.Count > 0)
                _destroyList.Push(gos.Pop());
        }

        private void Update()
        {
            if (_destroyList.Count > 0)
                Object.Destroy(_destroyList.Pop());
        }
    }
}
