using UnityEngine;

namespace PathCreation.Examples {
	// Example of creating a path at runtime from a set of points.
	[RequireComponent (typeof (PathCreator))]
	public class GeneratePathExample : MonoBehaviour {
		public Transform[] waypoints;
		public bool closedLoop = true;

		void Start () {
			// With no waypoints, the path already on the PathCreator is left as it is.
			if (waypoints.Length > 0) {
				// When closedLoop is true, the last waypoint joins back to the first.
				BezierPath bezierPath = new BezierPath (waypoints, closedLoop, PathSpace.xyz);
				GetComponent<PathCreator> ().bezierPath = bezierPath;
			}
		}
	}
}
