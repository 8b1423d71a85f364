using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Melvezo
{
	public static class TransformExtMethod
	{
		/// <summary>
		/// 루트부터의 경로 "Root/Child/Self".
		/// </summary>
		public static string GetFullName(this Transform tr)
		{
			var sb = new StringBuilder(tr.name);
			for (Transform parent = tr.parent; parent != null; parent = parent.parent)
			{
				sb.Insert(0, '/');
				sb.Insert(0, parent.name);
			}
			return sb.ToString();
		}

		/// <summary>
		/// 자신부터 부모로 올라가며 T 를 찾습니다. searchTo 에 닿으면(searchTo 는 보지 않고) 멈춥니다.
		/// </summary>
		public static T FindUpward<T>(this Transform tr, Transform searchTo) where T : Component
		{
			for (Transform current = tr; current != null && current != searchTo; current = current.parent)
			{
				T found = current.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// 자신부터 부모로 올라가며 인터페이스 T 를 구현한 컴포넌트를 찾습니다.
		/// </summary>
		public static T FindInterfaceComponentUpward<T>(this Transform tr) where T : class
		{
			for (Transform current = tr; current != null; current = current.parent)
			{
				foreach (Component component in current.GetComponents<Component>())
				{
					var found = component as T;
					if (found != null)
					{
						return found;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// 자식들 가운데(손자까지 깊이 우선) 이름이 name 인 첫 Transform. 꺼진 자식도 찾습니다. 없으면 null.
		/// </summary>
		public static Transform FindChildByName(this Transform tr, string name)
		{
			for (int i = 0; i < tr.childCount; ++i)
			{
				Transform child = tr.GetChild(i);
				if (child.name == name)
				{
					return child;
				}

				Transform found = child.FindChildByName(name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public static T FindChildByName<T>(this Transform tr, string name) where T : Component
		{
			Transform child = tr.FindChildByName(name);
			return child != null ? child.GetComponent<T>() : null;
		}

		/// <summary>
		/// 경로("Child/Grandchild")로 자식을 찾습니다. 없으면 null.
		/// </summary>
		public static Transform FindChildByPath(this Transform tr, string path)
		{
			return tr.Find(path);
		}

		public static T FindChildByPath<T>(this Transform tr, string path) where T : Component
		{
			Transform child = tr.Find(path);
			return child != null ? child.GetComponent<T>() : null;
		}

		/// <summary>
		/// 자식 오브젝트를 모두 없앱니다.
		/// </summary>
		public static void ClearChildren(this Transform tr)
		{
			for (int i = tr.childCount - 1; i >= 0; --i)
			{
				Object.Destroy(tr.GetChild(i).gameObject);
			}
		}

		public static void SetLocalPositionX(this Transform tr, float x)
		{
			Vector3 p = tr.localPosition;
			p.x = x;
			tr.localPosition = p;
		}

		public static void SetLocalPositionY(this Transform tr, float y)
		{
			Vector3 p = tr.localPosition;
			p.y = y;
			tr.localPosition = p;
		}

		public static void SetLocalPositionZ(this Transform tr, float z)
		{
			Vector3 p = tr.localPosition;
			p.z = z;
			tr.localPosition = p;
		}

		public static void SetLocalScaleY(this Transform tr, float y)
		{
			Vector3 s = tr.localScale;
			s.y = y;
			tr.localScale = s;
		}

		/// <summary>
		/// rectTransform 의 사각형을 other 의 로컬 좌표로 나타냅니다.
		/// </summary>
		public static Rect GetRectInOtherTransform(this RectTransform rectTransform, Transform other)
		{
			Rect rect = rectTransform.rect;
			Vector3 min = other.InverseTransformPoint(rectTransform.TransformPoint(rect.min));
			Vector3 max = other.InverseTransformPoint(rectTransform.TransformPoint(rect.max));
			return Rect.MinMaxRect(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Max(min.x, max.x), Mathf.Max(min.y, max.y));
		}

		/// <summary>
		/// 바로 아래 자식들 가운데 T 가 붙은 것들(꺼진 자식 포함, 자식 순서대로).
		/// </summary>
		public static List<T> FindChilds<T>(this Transform tr) where T : Component
		{
			var result = new List<T>();
			for (int i = 0; i < tr.childCount; ++i)
			{
				T found = tr.GetChild(i).GetComponent<T>();
				if (found != null)
				{
					result.Add(found);
				}
			}
			return result;
		}

		/// <summary>
		/// 오브젝트에 붙은 어시스턴트들의 MessageReceiver 를 바꿉니다. (풀에 돌려보낼 때 null 로 씻어냅니다)
		/// </summary>
		public static bool SetReceiver(this Transform tr, object receiver)
		{
			return UnityAssistant.SetReceiver(tr, receiver);
		}

		/// <summary>
		/// 부모 공간에서 사각형 가장자리의 위치 (x: 왼쪽, y: 아래, z: 오른쪽, w: 위).
		/// </summary>
		public static Vector4 GetEdgePositions(this RectTransform rectTransform)
		{
			Rect rect = rectTransform.rect;
			Vector3 position = rectTransform.localPosition;
			Vector3 scale = rectTransform.localScale;
			return new Vector4(
				position.x + rect.xMin * scale.x,
				position.y + rect.yMin * scale.y,
				position.x + rect.xMax * scale.x,
				position.y + rect.yMax * scale.y);
		}

		/// <summary>
		/// 월드 공간에서 사각형의 크기 (부모들의 스케일까지 곱한 크기).
		/// </summary>
		public static Vector2 GetWorldSize(this RectTransform rectTransform)
		{
			Vector2 size = rectTransform.rect.size;
			Vector3 scale = rectTransform.lossyScale;
			return new Vector2(size.x * scale.x, size.y * scale.y);
		}

		/// <summary>
		/// localScale 의 x 만 바꿉니다.
		/// </summary>
		public static void SetLocalScaleX(this Transform tr, float x)
		{
			Vector3 scale = tr.localScale;
			scale.x = x;
			tr.localScale = scale;
		}

		/// <summary>
		/// 부모를 꽉 채우도록 늘립니다 (앵커 0~1, 여백 0).
		/// </summary>
		public static void Stretch(this RectTransform rectTransform)
		{
			rectTransform.anchorMin = Vector2.zero;
			rectTransform.anchorMax = Vector2.one;
			rectTransform.offsetMin = Vector2.zero;
			rectTransform.offsetMax = Vector2.zero;
		}

		/// <summary> RectTransform 의 anchoredPosition 중 y 만 바꿉니다 </summary>
		public static void SetPositionY(this RectTransform rectTransform, float y)
		{
			rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, y);
		}
	}
}
