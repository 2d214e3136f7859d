/*
 * Wall that speeds the player up as it leaves contact. For the first BounceTime exits per ball,
 * the velocity is multiplied by Bounce, flattened to the horizontal and capped at MaxSpeed.
 */
using UnityEngine;

namespace GameLogic.Prop
{
    public class BounceWall : LevelObject
    {
        public float MaxSpeed = 40;
        public float Bounce = 2;
        public int BounceTime = 5;
        private int _bounceCount;

        void OnEnable()
        {
            _bounceCount = 0;
            // mLevelManager is set in Awake, which runs before OnEnable; it is null when no
            // renderer was found.
            if (mLevelManager !=null)
            {
                mLevelManager.OnNewBall += OnNewBall;
            }
        }

        void OnDisable()
        {
            if(mLevelManager != null)
            {
                mLevelManager.OnNewBall -= OnNewBall;
            }
        }

        void OnNewBall()
        {
            _bounceCount = 0;
        }

        void OnCollisionExit(Collision collision)
        {
            if(collision.gameObject.CompareTag(Const.Tags.Player))
            {
                _bounceCount++;
                if (_bounceCount > BounceTime)
                    return;
                Vector3 v = collision.rigidbody.velocity;
                v = v * Bounce;
                v.y = 0;
                // With Bounce 2, (15,0,20) becomes (30,0,40), magnitude 50, which is capped to
                // (24,0,32).
                if (v.magnitude > MaxSpeed)
                {
                    v = v.normalized * MaxSpeed;
                }
                collision.rigidbody.velocity = v;
            }
        }
    }
}
