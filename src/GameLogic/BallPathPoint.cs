/*
 * Serializable path sample pairing a position with a direction vector.
 */
using UnityEngine;
using System;

namespace GameLogic
{
	/// <summary>
	/// 球路径上的点
	/// </summary>
    [Serializable]
	public struct BallPathPoint
	{
        public Vector3 point;
		public Vector3 dir;
	}
	
}
