// Stands in for the Unity engine: UnityEngine.Camera, a view onto the scene that maps world points to screen points and back
// (perspective or orthographic, over the whole screen unless its rect says otherwise). Nothing is rendered.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		private static readonly List<Camera> cameras = new List<Camera>();

		public Camera()
		{
			cameras.Add(this);
		}

		// The first enabled camera tagged "MainCamera".
		public static Camera main => Live.FirstOrDefault(c => c.CompareTag("MainCamera"));

		public static Camera current { get; private set; }

		public static Camera[] allCameras => Live.ToArray();

		private static IEnumerable<Camera> Live => cameras.Where(c => c != null && c.isActiveAndEnabled);

		public static void SetupCurrent(Camera cur) => current = cur;

		public bool orthographic { get; set; }

		public float orthographicSize { get; set; } = 5f;

		public float fieldOfView { get; set; } = 60f;

		public float nearClipPlane { get; set; } = 0.3f;

		public float farClipPlane { get; set; } = 1000f;

		public bool allowHDR { get; set; }

		public RenderTexture targetTexture { get; set; }

		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public int pixelWidth => (int)((targetTexture != null ? targetTexture.width : Screen.width) * rect.width);

		public int pixelHeight => (int)((targetTexture != null ? targetTexture.height : Screen.height) * rect.height);

		// Width over height of the view; set, it holds the set value until ResetAspect.
		public float aspect
		{
			get => aspectSet ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f);
			set => aspectSet = value;
		}

		private float? aspectSet;

		public void ResetAspect() => aspectSet = null;

		public void Render()
		{
		}

		// Half the view's height at the given distance in front of the camera.
		private float HalfHeightAt(float depth) => orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float half = HalfHeightAt(local.z);
			if (half == 0f)
			{
				return new Vector3(0.5f, 0.5f, local.z);
			}
			return new Vector3(0.5f + local.x / (half * aspect) * 0.5f, 0.5f + local.y / half * 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float half = HalfHeightAt(position.z);
			var local = new Vector3((position.x - 0.5f) * 2f * half * aspect, (position.y - 0.5f) * 2f * half, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(rect.x * Screen.width + v.x * pixelWidth, rect.y * Screen.height + v.y * pixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3((position.x - rect.x * Screen.width) / pixelWidth, (position.y - rect.y * Screen.height) / pixelHeight, position.z));
		}

		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(pos.x, pos.y, farClipPlane));
			return new Ray(near, far - near);
		}
	}
}
