/*
 * Colors each UI vertex by its height, blending from a bottom color at the lowest vertex to a top
 * color at the highest, with both ends first averaged with mainColor. ModifyVertices scans the
 * list once to find the y range, then rewrites each vertex's color in place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseVertexEffect
{
    [SerializeField]
    public Color32 mainColor = (Color)Color.white;

    [SerializeField]
    public Color32 topColor = Color.white;

    [SerializeField]
    public Color32 bottomColor = Color.black;


    /// <summary>
    /// Adds the colors component by component, alpha included, then divides by their count: white
    /// (1,1,1,1) and black (0,0,0,1) give (0.5,0.5,0.5,1).
    /// </summary>
    public static Color CombineColors(params Color[] aColors)
    {
        Color cCombinedColor = new Color(0, 0, 0, 0);
        foreach(Color col in aColors)
        {
            cCombinedColor += col;
        }

        cCombinedColor /= aColors.Length;

        return cCombinedColor;
    }

    public override void ModifyVertices(List<UIVertex> vertexList)
    {
        if (!IsActive())
            return;

        Color topColorUsed = CombineColors(topColor, mainColor);
        Color bottomColorUsed = CombineColors(bottomColor, mainColor);

        int count = vertexList.Count;

        float bottomY = vertexList[0].position.y;
        float topY = vertexList[0].position.y;

        // Index 0 seeded both bounds. The else-if loses nothing, because a y that raised topY is
        // already above bottomY.
        for (int i = 1; i < count; i++)
        {
            float y = vertexList[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else
            if (y < bottomY)
            {
                bottomY = y;
            }
        }

        float uiElementHeight = topY - bottomY;

        for (int i = 0; i < count; i++)
        {
            UIVertex uiVertex = vertexList[i];
            // The factor runs from 0 at bottomY to 1 at topY: with bottomY 0 and topY 100, a
            // vertex at y 25 gets the color a quarter of the way from bottom to top.
            uiVertex.color = Color32.Lerp(bottomColorUsed, topColorUsed, (uiVertex.position.y - bottomY) / uiElementHeight);
            vertexList[i] = uiVertex;
        }

    }
}
