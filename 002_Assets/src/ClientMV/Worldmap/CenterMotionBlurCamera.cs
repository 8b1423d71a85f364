using IxmeZa;
using UnityEngine;

namespace ClientMV.Worldmap
{
    /// <summary>
    /// 가운데를 중심으로 Motion Blur를 적용하는 카메라
    /// 가운데를 기준으로 잡았을 때 depth에 원래의 깊이가 반영되며 그 외의 위치에서는 overlay된 텍스쳐 이미지에 의해 블러 처리가 된 듯한 입체감을 얻을 수 있습니다.
    /// 주의할 점은 실제 깊이감을 얻는 것이 아니기에 어느정도 한계점이 존재합니다.
    /// * Render Texture와 Shader를 이용하여 Full Screen Effect를 구현하고 있기 때문에 다른 Image Conversion Effect와 함께 활용해야할 경우 순서에 유의하시기 바랍니다.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    internal partial class CenterMotionBlurCamera : MonoBehaviour
    {
        //
        // Consts
        // 

        private static readonly float ORIGINAL_DEPTH = 10.0f;

        //
        // Variables
        // 

        private Material Material
        {
            get
            {
                // Created on first access, so SetBlurEnable also works before Awake has run.
                if (material == null)
                    material = new Material(BundleResources.Load<Shader>("Shaders/MotionBlur"));
                return material;
            }
        }

        //
        // Methods
        // 

        public void SetDepth(float value)
        {
            changed = true;
            depth = value;
        }

        public float GetDepth()
        {
            return depth;
        }

        public void SetAspect(float value)
        {
            changed = true;
            aspect = value;
        }

        public float GetAspect()
        {
            return aspect;
        }

        public void SetBlurEnable(bool enable)
        {
            Material.SetFloat("_doBlur", enable ? 1.0f : 0.0f);
        }

        // 
        // Lifecycle
        //

        private void Awake()
        {
            cameraComponent = gameObject.GetComponent<Camera>();
            // Fixed sample count passed to the shader once at startup.
            Material.SetFloat("_nSamples", 16f);
            // Setting the depth also sets the changed flag, which routes rendering through the
            // temporary texture below.
            SetDepth(ORIGINAL_DEPTH);
            SetBlurEnable(false);
        }

        private void OnPreRender()
        {
            if (changed)
            {
                // A new texture at the current screen size with a 24-bit depth buffer is taken on
                // every frame the flag is set. OnPostRender returns it.
                target = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
                cameraComponent.targetTexture = target;
            }
        }

        private void OnPostRender()
        {
            if (changed)
            {
                Material.SetFloat("_depth", depth);
                // The target must be cleared before the Blit so the result reaches the screen. The
                // texture is released only after the Blit has read it.
                cameraComponent.targetTexture = null;
                Graphics.Blit(target, null, Material);
                RenderTexture.ReleaseTemporary(target);
            }
        }
    }
}
