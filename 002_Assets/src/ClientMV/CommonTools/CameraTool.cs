using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.CommonTools
{
    public static class CameraTool
    {
        /// <summary>
        /// 현재 화면을 비추는 카메라들을 화면 크기의 렌더 텍스쳐에 그려 이미지에 붙입니다.
        /// 텍스쳐는 다 쓴 쪽에서 Release 합니다.
        /// </summary>
        public static void CaptureSceneScreen(RawImage target)
        {
            var screenTexture = new RenderTexture(Screen.width, Screen.height, 24);
            screenTexture.Create();

            foreach (var camera in Camera.allCameras)
            {
                var prevTarget = camera.targetTexture;
                camera.targetTexture = screenTexture;
                camera.Render();
                camera.targetTexture = prevTarget;
            }

            target.texture = screenTexture;
        }
    }
}
