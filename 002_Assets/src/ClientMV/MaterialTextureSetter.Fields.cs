using UnityEngine;

namespace ClientMV
{
  //---------------------------------------------------------------
  // MaterialTextureSetter 의 나머지 절반: 인스펙터에서 정하는 텍스처와 필터, 찾아 둔 재질.
  public partial class MaterialTextureSetter
  {
    public Texture MainTex;
    public TextureSoruce Filter;
    public bool SetOnEnable = true;

    Material localMaterial;

    public enum TextureSoruce
    {
      None,

      LeaderImage,
      CharacterBillboard,
    }
  }
}
