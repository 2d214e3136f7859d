/*
 * When the player leaves contact, its velocity is scaled by Bounce and the vertical part zeroed;
 * at 0.6, (5, 2, 5) becomes (3, 0, 3).
 */
using UnityEngine;

namespace GameLogic.Prop {
    public class NormalWall : LevelObject {

        public float Bounce = 0.6f;

        void OnCollisionExit(Collision collision) {
            if (collision.gameObject.CompareTag(Const.Tags.Player)) {
                Vector3 velocity = collision.rigidbody.velocity;
                velocity *= Bounce;
                velocity.y = 0;
                collision.rigidbody.velocity = velocity;
            }
        }
    }


}
