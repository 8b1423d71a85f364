using System.Collections.Generic;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// 카메라의 OnRenderImage 를 받아 Enable 한 객체들에 Rendered 로 보냅니다. 받는 객체가 Source 를 Dest 로 옮깁니다.
	/// </summary>
	public class RenderImageAssistant : MonoBehaviour
	{
		public class Rendered : MessageBase
		{
			public RenderTexture Source;
			public RenderTexture Dest;
		}

		private readonly List<object> receivers = new List<object>();
		private readonly Rendered renderedMsg = new Rendered();

		/// <summary>
		/// camera 가 그린 화면을 receiver 의 [Handler](Rendered) 로 보냅니다.
		/// </summary>
		public static void Enable(Camera camera, object receiver)
		{
			var assistant = camera.GetComponent<RenderImageAssistant>();
			if (assistant == null)
			{
				assistant = camera.gameObject.AddComponent<RenderImageAssistant>();
			}

			if (!assistant.receivers.Contains(receiver))
			{
				assistant.receivers.Add(receiver);
			}
		}

		/// <summary>
		/// camera 에서 받는 객체를 모두 뺍니다. destroyImmediate 면 컴포넌트를 바로 없앱니다.
		/// </summary>
		public static void Disable(Camera camera, bool destroyImmediate)
		{
			if (camera == null)
			{
				return;
			}

			var assistant = camera.GetComponent<RenderImageAssistant>();
			if (assistant == null)
			{
				return;
			}

			assistant.receivers.Clear();
			if (destroyImmediate)
			{
				DestroyImmediate(assistant);
			}
			else
			{
				Destroy(assistant);
			}
		}

		private void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			if (receivers.Count == 0)
			{
				Graphics.Blit(source, destination);
				return;
			}

			renderedMsg.Source = source;
			renderedMsg.Dest = destination;
			for (int i = 0; i < receivers.Count; ++i)
			{
				GameSystem.Dispatcher.Dispatch(receivers[i], renderedMsg, null);
			}
			renderedMsg.Source = null;
			renderedMsg.Dest = null;
		}
	}
}
