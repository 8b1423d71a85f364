using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// SetPropertyGraphic 의 상태: 바꿀 그래픽, 그 재질의 복사본, 그 복사본에 넣을 셰이더 값들.
public partial class SetPropertyGraphic
{
    private Graphic targetGraphic;
    private Material modifiedMaterial;
    private bool needsToSetMaterialDirty;

    /// <summary>
    /// Keyed by shader property name, so each property holds one value at a time.
    /// </summary>
    private readonly Dictionary<string, float> propertyFloat = new Dictionary<string, float>();
    private readonly Dictionary<string, Color> propertyColor = new Dictionary<string, Color>();
}
