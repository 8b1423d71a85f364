/*
 * This invisible UI Graphic clears its mesh and ignores material-dirty calls, so it can act as a
 * hit area.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaycastTarget : Graphic
{
    public Color GizmoColor = new Color(0f, 1f, 0f, 0f);

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }

    public override void SetMaterialDirty() { return; }
}
