using UnityEngine;

namespace Extension.CustomMono
{
    /// <summary>
    /// Base behaviour whose Awake hands on to the overridable OnAwake.
    /// </summary>
    public class GameBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
            OnAwake();
        }

        protected virtual void OnAwake()
        {
        }
    }
}
