using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.CameraPostEffect
{
	// RenderTargetCamera 의 상태: 그리는 카메라, 그 카메라가 그리는 텍스쳐, 그 텍스쳐를 보여줄 이미지.
	partial class RenderTargetCamera
	{
		/// <summary>
		/// Set in Awake from the same GameObject, which must have a Camera.
		/// </summary>
		private Camera cam;
		private RenderTexture renderTexture;
		private RawImage target;
	}
}
