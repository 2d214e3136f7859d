/*
 * For each spawn point, creates a path parented to that point and a follower bound to it before
 * the follower's Start subscribes to it.
 */
using UnityEngine;

namespace PathCreation.Examples {
	public class PathSpawner : MonoBehaviour {
		public PathCreator pathPrefab;
		public PathFollower followerPrefab;
		public Transform[] spawnPoints;

		void Start () {
			foreach (Transform t in spawnPoints) {
				PathCreator path = Instantiate (pathPrefab, t.position, t.rotation);
				PathFollower follower = Instantiate (followerPrefab);
				follower.pathCreator = path;
				path.transform.parent = t;
			}
		}
	}
}
