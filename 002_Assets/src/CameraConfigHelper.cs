using UnityEngine;
using UnityEngine.Rendering;

/// <summary>카메라 설정을 런타임에 조정하는 헬퍼. 씬의 Camera에 붙여 사용.</summary>
public partial class CameraConfigHelper : MonoBehaviour
{
	private Camera targetCamera;

	void Awake()
	{
		targetCamera = gameObject.GetComponent<Camera>();
		ModifyCameraConfig();
	}

	/// <summary>기본 카메라 설정(HDR 등)을 수정한다.</summary>
	void ModifyCameraConfig()
	{
		// This needs a Camera on the same GameObject. Without one, the settings stay as they were.
		if (targetCamera == null) return;

		var enable = false;
		targetCamera.allowHDR = enable;
	}
}
