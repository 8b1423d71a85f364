/*
 * On Awake, or when the inspector Reset button is pressed, gives the assigned mask Image a fixed
 * mask sprite and a new material built from the mask shader.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using IxmeZa;

namespace ClientMV.Presentation
{
    [ExecuteInEditMode, RequireComponent(typeof(Image))]
    public class CanvasDepthMapMeshMaskHelper : MonoBehaviour
    {
        [SerializeField]
        private Image maskImage;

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
            // Nothing happens unless maskImage is assigned. The required Image on this object is
            // not used automatically.
            if (maskImage != null)
            {
                maskImage.sprite = BundleResources.Load<Sprite>("Images/Card/character_mask_lower");

                var shader = BundleResources.Load<Shader>("Shaders/CanvasDepthMapMeshMask");
                maskImage.material = new Material(shader);
            }
        }
    }
}
