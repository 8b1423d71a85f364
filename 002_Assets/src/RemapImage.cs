/*
 * Mesh effect that scales and then offsets every vertex of its graphic's mesh in local space. It
 * can optionally clamp the moved vertices into the RectTransform's rect. Each property setter
 * marks the graphic's vertices dirty, so the mesh is rebuilt and ModifyMesh runs again with the
 * new values.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 같은 오브젝트의 이미지 메쉬 정점을 스케일과 오프셋으로 다시 배치합니다.
/// 카드 일러스트(캐릭터, 배경)의 확대와 위치 조정, 자이로 효과에 쓰입니다.
/// UseCropEdge가 켜져 있으면 옮겨진 정점을 RectTransform 영역 안으로 잘라냅니다.
/// </summary>
[ExecuteInEditMode]
public class RemapImage : ResizableImage
{
    [SerializeField] Vector2 scale = Vector2.one;
    [SerializeField] Vector2 offset;
    [SerializeField] bool useCropEdge;

    public override Vector2 Offset
    {
        get => offset;
        set
        {
            offset = value;
            graphic?.SetVerticesDirty();
        }
    }

    public override Vector2 Scale
    {
        get => scale;
        set
        {
            scale = value;
            graphic?.SetVerticesDirty();
        }
    }

    public bool UseCropEdge
    {
        get => useCropEdge;
        set
        {
            useCropEdge = value;
            graphic?.SetVerticesDirty();
        }
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (IsActive() == false)
            return;

        var rect = ((RectTransform)transform).rect;
        var vertex = new UIVertex();
        for (int i = 0; i < vh.currentVertCount; ++i)
        {
            vh.PopulateUIVertex(ref vertex, i);
            // Scaling is about the local origin (the pivot) and comes before the offset. With
            // scale (2, 2) and offset (10, 0), a vertex at (5, 5) moves to (20, 10).
            Vector2 position = Vector2.Scale(vertex.position, scale) + offset;
            if (useCropEdge)
            {
                // Each axis is clamped on its own and UVs are not changed.
                position.x = Mathf.Clamp(position.x, rect.xMin, rect.xMax);
                position.y = Mathf.Clamp(position.y, rect.yMin, rect.yMax);
            }
            // z is copied from the source vertex because the 2D math drops it.
            vertex.position = new Vector3(position.x, position.y, vertex.position.z);
            vh.SetUIVertex(vertex, i);
        }
    }
}
