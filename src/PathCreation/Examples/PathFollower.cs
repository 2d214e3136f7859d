using UnityEngine;

namespace PathCreation.Examples {
	// Moves along a path at constant speed.
	// Depending on the end of path instruction, will either loop, reverse, or stop at the end of the path.
	public class PathFollower : MonoBehaviour {

		public PathCreator pathCreator;
		public EndOfPathInstruction endOfPathInstruction;
		public float speed = 5;
		/// <summary>
		/// Grows without limit. endOfPathInstruction decides how distances past the end are mapped
		/// back onto the path.
		/// </summary>
		float distanceTravelled;

		void Start() {
			// Checked only once. A creator assigned after Start still moves the object, but gets
			// no pathUpdated callbacks.
			if (pathCreator != null) {
				// Subscribed to the pathUpdated event so that we're notified if the path changes during the game
				pathCreator.pathUpdated += OnPathChanged;
			}
		}

		void Update() {
			if (pathCreator != null) {
				// Speed is in units per second, e.g. 5 at 60 fps adds about 0.083 per frame.
				distanceTravelled += speed * Time.deltaTime;
				transform.position = pathCreator.path.GetPointAtDistance (distanceTravelled, endOfPathInstruction);
				transform.rotation = pathCreator.path.GetRotationAtDistance (distanceTravelled, endOfPathInstruction);
			}
		}

		void OnDestroy() {
			if (pathCreator != null) {
				pathCreator.pathUpdated -= OnPathChanged;
			}
		}

		// If the path changes during the game, update the distance travelled so that the follower's position on the new path
		// is as close as possible to its position on the old path
		void OnPathChanged() {
			distanceTravelled = pathCreator.path.GetClosestDistanceAlongPath (transform.position);
		}
	}
}
