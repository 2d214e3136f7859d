/*
 * Collectible diamond: a player touch or a nearby bomb adds one diamond, plays the sound and
 * effect, and returns the object to the effect pool.
 */
using UnityEngine;

namespace GameLogic.Prop
{
		public class LevelDiamond : LevelObject
		{
				//被其他钻石碰到时，身子回收。在LevelManager也会回收，避免没有检测到销毁而存在
				public bool IsRecycle;

				void OnTriggerEnter(Collider other)
				{
						if (other.gameObject.CompareTag(Const.Tags.Player))
						{
								TriggerDiamond ();
						}
				}

				public void TriggerDiamond()
				{
					SoundControl.Instance.PlayDiamondSound();
						Singleton<PlayerData>.Instance.AddDiamond (1);

						EffectPoolManager.Instance.GetDiamondEffectInstance (transform.position);

						EffectPoolManager.Instance.RecycleDiamondObjInstance (gameObject);
						IsRecycle = true;
				}
		}
}
