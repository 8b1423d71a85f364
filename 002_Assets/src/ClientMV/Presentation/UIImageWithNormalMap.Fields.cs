using UnityEngine;

namespace ClientMV.Presentation
{
  /// <summary>
  /// UIImageWithNormalMap 의 인스펙터 항목(노멀 맵)과, 바꿔 쓰는 재질, 셰이더 속성 ID
  /// </summary>
  public partial class UIImageWithNormalMap
  {
    [SerializeField]
    private Sprite normalMapSprite;

    /// <summary>
    /// Created lazily from a bundled material on enable, or on the first SetMaterialDirty.
    /// OnDisable destroys it and resets it to null.
    /// </summary>
    private Material replacingMaterial;

    private int spMainTex;
    private int spNormalTex;
    private int spLightDirection;
  }
}
