/*
 * UI mesh effect that recolors each vertex of a Graphic by height, blending from bottomColor at
 * the lowest vertex to topColor at the highest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 
[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    [SerializeField] private Color32 topColor = Color.white;
    [SerializeField] private Color32 bottomColor = Color.black;
 
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive()) return;
 
        var vertexList = new List<UIVertex>();
        vh.GetUIVertexStream(vertexList);
 
        int count = vertexList.Count;
        ApplyGradient(vertexList, 0, count);
 
        vh.Clear();
        // GetUIVertexStream gives a triangle list, so the vertices are added back as triangles
        // after the old mesh is cleared.
        vh.AddUIVertexTriangleStream(vertexList);
    }
 
    private void ApplyGradient(List<UIVertex> vertexList, int start, int end)
    {
        if (vertexList.Count <= 0) return;
 
        float bottomY = vertexList[0].position.y, topY = vertexList[0].position.y;
        for (int i = start; i < end; ++i)
        {
            float y = vertexList[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }
 
        float uiElementHeight = topY - bottomY;
 
 
        for (int i = start; i < end; ++i)
        {
            UIVertex uiVertex = vertexList[i];
            // The vertex's own color is replaced, not tinted: with bottom -10 and top 10, a vertex
            // at 0 gets t 0.5, halfway between the two colors.
            uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY) / uiElementHeight);
            vertexList[i] = uiVertex;
        }
    }
}
