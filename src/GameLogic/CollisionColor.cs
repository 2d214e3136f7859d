/*
 * Briefly flashes a mesh to the Collision material when the player hits it, then restores the
 * material it had at Awake after 0.1 seconds.
 */
using UnityEngine;

namespace GameLogic {
    public class CollisionColor : MonoBehaviour {
        [HideInInspector] public Material Normal; // 正常状态
        public Material Collision;

        private MeshRenderer _meshRenderer;

        private void Awake() {
            // GetComponentInChildren also checks this object itself; its material at Awake becomes
            // the one restored.
            _meshRenderer = GetComponentInChildren<MeshRenderer>();
            Normal = _meshRenderer.sharedMaterial;
        }

        private void OnCollisionEnter(Collision collision) {
            if (collision.gameObject.CompareTag(Const.Tags.Player)) {
                _meshRenderer.sharedMaterial = Collision;
                Invoke("DelaySetNormalColor",0.1f);
            }
        }
        
        private void DelaySetNormalColor()
        {
            _meshRenderer.sharedMaterial = Normal;
        }
    }
}
