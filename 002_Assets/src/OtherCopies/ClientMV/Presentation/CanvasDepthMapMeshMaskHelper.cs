/*
 * Loads a mask sprite and a mask shader from bundle resources into maskImage, building a fresh
 * material on each call. This happens on Awake, also in edit mode, and from the inspector Reset
 * button. If maskImage is unset, nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;
using IxmeZa;
using Sirenix.OdinInspector;

namespace ClientMV.Presentation
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Image))]
    public partial class CanvasDepthMapMeshMaskHelper : MonoBehaviour
    {
        private void Awake()
        {
            Initialize();
        }

        [Button("Reset", ButtonSizes.Medium)]
        private void Initialize()
        {
            SetMaterial();
        }

        private void SetMaterial()
        {
            if (maskImage != null)
            {
                var maskSprite = BundleResources.Load<Sprite>("Images/Card/character_mask_lower");
                maskImage.sprite = maskSprite;

                var shader = BundleResources.Load<Shader>("Shaders/CanvasDepthMapMeshMask");

                maskImage.material = new Material(shader);
            }
        }
    }
}
