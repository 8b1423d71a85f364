/*
 * Sets the main texture of one material on this object's renderer. The material is the first
 * non-null entry of the renderer's materials, found lazily and retried while none is held. On
 * enable it can apply a configured texture. A Filter restricts which texture sources are accepted.
 */
using UnityEngine;
using Melvezo;
using IxmeZa;

namespace ClientMV
{
  //---------------------------------------------------------------
  public partial class MaterialTextureSetter : MonoBehaviour
  {
    //---------------------------------------------------------------
    // 가능한가?
    public bool IsAvailable
    {
      get
      {
        if (localMaterial == null)        // 재질을 가져오지 않았이라면 다시 가져와본다.
          FindMaterial();
        return localMaterial != null;     // 재질이 있는지 여부
      }
    }

    //---------------------------------------------------------------
    void OnEnable()
    {
      if (localMaterial == null)        // 재질을 가져오지 않았이라면 다시 가져와본다.
        FindMaterial();

      if (SetOnEnable)
        ApplyMainTexture(MainTex);
    }

    //---------------------------------------------------------------
    // 최초에 자신이 가진 렌더러로부터 첫번째 등장한 재질을 취한다.
    void FindMaterial()
    {
      var renderer = GetComponent<Renderer>();
      if (renderer != null)
      {
        // Renderer.materials hands back this renderer's own material instances, so changing
        // mainTexture affects only this object.
        foreach (var mat in renderer.materials)
        {
          if (mat != null)
          {
            localMaterial = mat;
            return;
          }
        }
      }
    }

    //---------------------------------------------------------------
    public void ApplyMainTexture(Texture texture, TextureSoruce textureSource = TextureSoruce.None)
    {
      if (localMaterial != null && texture != null)
      {
        // A None filter accepts every source. Otherwise the source must match exactly, so a call
        // that leaves the default None is ignored when Filter is set to another source.
        if (Filter == TextureSoruce.None || Filter == textureSource)
          localMaterial.mainTexture = texture;
      }
    }
  }
}
