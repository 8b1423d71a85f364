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
