/*
 * Base for level props. Awake takes the assigned MeshRenderer, or else the first one among the
 * children, keeps its shared material as InitColor and caches LevelManager.Instance.
 */
using UnityEngine;

namespace GameLogic
{
    public class LevelObject : MonoBehaviour
    {
        public MeshRenderer Renderer;

        [HideInInspector]
        public Material InitColor;
        protected LevelManager mLevelManager;

        public virtual void Reset()
        {
            Renderer = GetComponentInChildren<MeshRenderer>();
        }
        protected virtual void Awake()
        {
            if (Renderer == null)
            {
                Renderer = GetComponentInChildren<MeshRenderer>();

            }
            if (Renderer == null)
            {
                Debug.LogWarning("LevelObject cant get MeshRenderer comp :" + gameObject.name);
                // Returning here leaves mLevelManager null, which subclasses must tolerate.
                return;
            }
            mLevelManager = LevelManager.Instance;
            InitColor = Renderer.sharedMaterial;

        }

    }
}
