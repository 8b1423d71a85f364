/*
 * Attaches one arbitrary object to a GameObject through this component. SetTag adds the component
 * when missing.
 */
using UnityEngine;

namespace Melvezo
{
	// user tag를 추가합니다. 에디터 이용을 위해 컴포넌트를 정의했습니다.
	[AddComponentMenu("SUF/View/TagComponent")]
	public class TagComponent : MonoBehaviour
	{
		public object Tag;

		#region Static Function
		public static void SetTag(GameObject gameObj, object tag)
		{
			SetTag(gameObj.transform, tag);
		}

		public static void SetTag(Transform tr, object tag)
		{
			var comp = tr.GetComponent<TagComponent>();
			if (comp == null)
				comp = tr.gameObject.AddComponent<TagComponent>();

			comp.Tag = tag;
		}

		public static object GetTag(GameObject gameObj)
		{
			return GetTag(gameObj.transform);
		}

		public static object GetTag(Transform tr)
		{
			var comp = tr.GetComponent<TagComponent>();
			// Null comes back both when there is no component and when the stored tag is null, so
			// callers cannot tell these apart.
			if (comp == null)
				return null;

			return comp.Tag;
		}
		#endregion

	}
}
