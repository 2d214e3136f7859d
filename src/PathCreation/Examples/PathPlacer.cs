/*
 * Edit-mode tool that, whenever its path updates, clears the holder's children and places copies
 * of prefab along the path at a fixed spacing.
 */
using UnityEngine;

namespace PathCreation.Examples {
    [ExecuteInEditMode]
    public class PathPlacer : PathSceneTool {

        public GameObject prefab;
        public GameObject holder;
        public float spacing = 3;
        const float minSpacing = .1f;

        void Generate()
        {
            if (pathCreator != null && prefab != null && holder != null)
            {
                DestroyObjects();

                VertexPath path = pathCreator.path;

                // Spacing is clamped to at least 0.1 and written back, so a zero or negative value
                // still lets the loop advance.
                spacing = Mathf.Max(minSpacing, spacing);
                float dst = 0;

                // A path of length 10 with spacing 3 gets copies at distances 0, 3, 6 and 9.
                while (dst < path.length)
                {
                    Vector3 point = path.GetPointAtDistance(dst);
                    Quaternion rot = path.GetRotationAtDistance(dst);
                    Instantiate(prefab, point, rot, holder.transform);
                    dst += spacing;
                }
            }
        }

        void DestroyObjects()
        {
            int numChildren = holder.transform.childCount;
            // Destroys from the last child down so the indices stay valid. DestroyImmediate is
            // used because this also runs in edit mode.
            for (int i = numChildren - 1; i >= 0; i--)
            {
                DestroyImmediate(holder.transform.GetChild(i).gameObject, false);
            }
        }

        // Called whenever the path changes.
        protected override void PathUpdated()
        {
            if (pathCreator != null)
            {
                Generate();
            }
        }

    }
}
