/*
 * Draws an outline by stacking eight shadow copies of the graphic's vertices under the original,
 * offset to the four sides and the four diagonals. Diagonal offsets are scaled by RoundScale, so
 * effectDistance (2,2) gives diagonal offsets of (1.53,1.53).
 */
using UnityEngine;
using UnityEngine.UI;

public class VELDEBEXOutline : Outline {

    public float RoundScale = 0.765f;
    public override void ModifyMesh(VertexHelper vh) {
        var verts = ListPool<UIVertex>.Get();
        vh.GetUIVertexStream(verts);

        var neededSpace = verts.Count * 5;
        if (verts.Capacity < neededSpace) {
            verts.Capacity = neededSpace;
        }

        int start = 0;
        int end = verts.Count;
        // Each call shades the vertices from start to the current count and appends an unshaded
        // copy after them, so the next call shades that newest copy. After eight calls, N vertices
        // have become 9N, with the original last so it is drawn on top.
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x * RoundScale, effectDistance.y * RoundScale);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, 0);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x * RoundScale, -effectDistance.y * RoundScale);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0, -effectDistance.y);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x * RoundScale, effectDistance.y * RoundScale);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, 0);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x * RoundScale, -effectDistance.y * RoundScale);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0, effectDistance.y); 

        start = end;
        end = verts.Count;

        // Replaces the mesh with the expanded triangle list, then returns the list to the pool.
        vh.Clear();
        vh.AddUIVertexTriangleStream(verts);
        ListPool<UIVertex>.Release(verts);
    }
}
