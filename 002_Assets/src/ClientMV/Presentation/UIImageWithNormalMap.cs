/*
 * Replaces a UI Image's default material with a copy of a bundled normal-mapped material and
 * animates that copy's light direction. As an IMaterialModifier, GetModifiedMaterial is asked for
 * a material whenever the Image rebuilds. It substitutes the copy only while enabled, and only
 * when the base material uses the "UI/Default" shader. SyncMaterial copies colour, stencil and
 * mask settings from the Image's material and reruns whenever the Image marks its material dirty.
 * OnEnable creates the copy and registers that callback, and OnDisable unregisters it, triggers a
 * rebuild and destroys the copy.
 */
using UnityEngine;
using UnityEngine.UI;

using IxmeZa;
using Melvezo;

namespace ClientMV.Presentation
{
  [RequireComponent(typeof(Image))]
  [ExecuteInEditMode]
  public partial class UIImageWithNormalMap : MonoBehaviour, IMaterialModifier
  {
    void SetMaterialDirty()
    {
      if (replacingMaterial == null)
      {
        replacingMaterial = new Material(BundleResources.Load<Material>("Materials/UI_Default_Normal"));
      }
      
      Image img = GetComponent<Image>();
      
      img.SetMaterialDirty();
    }
    
    [UnityHandler]
    void OnEnable()
    {
      // The shader property IDs are resolved before the first sync and dirtying because
      // GetModifiedMaterial uses them.
      spMainTex = Shader.PropertyToID("_MainTex");
      spNormalTex = Shader.PropertyToID("_NormalTex");
      spLightDirection = Shader.PropertyToID("_LightDirection");

      if (replacingMaterial == null)
      {
        replacingMaterial = new Material(BundleResources.Load<Material>("Materials/UI_Default_Normal"));
      }
      SyncMaterial();
      SetMaterialDirty();

      Image img = GetComponent<Image>();
      img.RegisterDirtyMaterialCallback(SyncMaterial);
    }

    [UnityHandler]
    void OnDisable()
    {
      Image img = GetComponent<Image>();

      img.UnregisterDirtyMaterialCallback(SyncMaterial);

      // Dirtying the Image while isActiveAndEnabled is false makes its next rebuild fall back to
      // the base material.
      SetMaterialDirty();

      // Destroy is used in play mode and DestroyImmediate in edit mode, where this component also
      // runs because of ExecuteInEditMode.
      if (Application.isPlaying)
      {
        Destroy(replacingMaterial);
      }
      else
      {
        DestroyImmediate(replacingMaterial);
      }
      replacingMaterial = null;
    }

    void SyncMaterial()
    {
      Image img = GetComponent<Image>();
      Material sourceMat = img.material ?? img.defaultMaterial;
      
      replacingMaterial.SetColor("_Color", sourceMat.GetColor("_Color"));
      replacingMaterial.SetFloat("_StencilComp", sourceMat.GetFloat("_StencilComp"));
      replacingMaterial.SetFloat("_Stencil", sourceMat.GetFloat("_Stencil"));
      replacingMaterial.SetFloat("_StencilOp", sourceMat.GetFloat("_StencilOp"));
      replacingMaterial.SetFloat("_StencilWriteMask", sourceMat.GetFloat("_StencilWriteMask"));
      replacingMaterial.SetFloat("_StencilReadMask", sourceMat.GetFloat("_StencilReadMask"));
      replacingMaterial.SetFloat("_ColorMask", sourceMat.GetFloat("_ColorMask"));
      replacingMaterial.SetFloat("_UseUIAlphaClip", sourceMat.GetFloat("_UseUIAlphaClip"));
    }

    public Material GetModifiedMaterial(Material baseMaterial)
    {
      if (!isActiveAndEnabled || replacingMaterial == null || baseMaterial.shader.name != "UI/Default")
      {
        return baseMaterial;
      }
      replacingMaterial.SetTexture(spMainTex, baseMaterial.GetTexture(spMainTex));
      replacingMaterial.SetTexture(spNormalTex, normalMapSprite != null ? normalMapSprite.texture : null);
      
      return replacingMaterial;
    }

    [UnityHandler]
    void Update()
    {
      var accAmount = Vector3.zero;
      int i;
      // All acceleration samples since the last frame are summed, each weighted by its own
      // deltaTime.
      for (i = 0; i < Input.accelerationEventCount; ++i)
      {
        AccelerationEvent ev = Input.GetAccelerationEvent(i);
        accAmount += ev.acceleration * ev.deltaTime;
        
      }
      if (i > 0 && accAmount.sqrMagnitude > 0)
      {
        
        replacingMaterial.SetVector(spLightDirection, -accAmount);
      }
      else
      {
        // Without acceleration input, the light circles over real time. At 0 seconds, for example,
        // the vector (1, 0, 1) normalizes to about (0.71, 0, 0.71).
        replacingMaterial.SetVector(spLightDirection, new Vector3(Mathf.Cos(Time.realtimeSinceStartup), Mathf.Sin(Time.realtimeSinceStartup), 1).normalized);
      }
    }
  }
}
