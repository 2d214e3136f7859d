/*
 * Subclasses supply PathUpdated, which TriggerUpdate runs on request, and onDestroyed notifies
 * listeners on destruction. The path property reads pathCreator.path without a null check.
 */
using UnityEngine;

namespace PathCreation.Examples {
	// Base script used for scene tools (eg PathPlacer)
	[ExecuteInEditMode]
	public abstract class PathSceneTool : MonoBehaviour {

		public PathCreator pathCreator;
		public bool autoUpdate = true;

		public event System.Action onDestroyed;

		protected abstract void PathUpdated ();

		protected VertexPath path {
			get {
				return pathCreator.path;
			}
		}

		protected virtual void OnDestroy () {
			if (onDestroyed != null) {
				onDestroyed ();
			}
		}

		public void TriggerUpdate () {
			PathUpdated ();
		}
	}
}
