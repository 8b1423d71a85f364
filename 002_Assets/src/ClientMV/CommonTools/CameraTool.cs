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

        /// <summary>
        /// 카메라 하나가 비추는 화면을 이미지의 렌더 텍스쳐에 그립니다 (이미지에 렌더 텍스쳐가 없으면 그 크기로 만들어 붙입니다).
        /// </summary>
        public static void CaptureSceneScreen(RawImage target, Camera camera)
        {
            var renderTexture = target.texture as RenderTexture;
            if (renderTexture == null)
            {
                var size = target.rectTransform.rect.size;
                renderTexture = new RenderTexture(Mathf.Max(1, (int)size.x), Mathf.Max(1, (int)size.y), 24);
                target.texture = renderTexture;
            }

            var prevTarget = camera.targetTexture;
            camera.targetTexture = renderTexture;
            camera.Render();
            camera.targetTexture = prevTarget;
        }

        /// <summary>
        /// 이미지의 렌더 텍스쳐를 한 색으로 지웁니다.
        /// </summary>
        public static void ClearRenderTexture(RawImage target, Color color)
        {
            var renderTexture = target.texture as RenderTexture;
            if (renderTexture == null)
                return;

            var prevActive = RenderTexture.active;
            RenderTexture.active = renderTexture;
            GL.Clear(true, true, color);
            RenderTexture.active = prevActive;
        }

        /// <summary>
        /// 월드 위치의 화면 좌표. 카메라 뒤에 있는 점은 화면 가운데를 기준으로 뒤집혀 나오므로 다시 뒤집어 줍니다.
        /// </summary>
        public static Vector3 WorldToScreenPointAndResolveIfReversed(this Camera camera, Vector3 worldPosition)
        {
            var screenPoint = camera.WorldToScreenPoint(worldPosition);
            if (screenPoint.z < 0)
            {
                screenPoint.x = Screen.width - screenPoint.x;
                screenPoint.y = Screen.height - screenPoint.y;
            }
            return screenPoint;
        }
    }
}
