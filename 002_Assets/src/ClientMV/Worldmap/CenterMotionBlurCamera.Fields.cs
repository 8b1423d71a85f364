using UnityEngine;

namespace ClientMV.Worldmap
{
    // CenterMotionBlurCamera 의 상태: 카메라, 블러 셰이더 재질, 한 프레임 동안 그려 둘 텍스쳐, 깊이와 화면비, 바뀌었는지.
    internal partial class CenterMotionBlurCamera
    {
        private Camera cameraComponent;
        private Material material;
        private RenderTexture target;
        private float depth;
        private float aspect;
        private bool changed;
    }
}
