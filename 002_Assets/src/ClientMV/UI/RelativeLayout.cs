using UnityEngine;

namespace ClientMV.UI
{
	/// <summary>
	/// 가로로 두 UI 사이를 채웁니다: 왼쪽 끝을 LeftAnchorTarget 의 LeftAnchorPoint 에, 오른쪽 끝을 RightAnchorTarget 의 RightAnchorPoint 에 맞춥니다.
	/// AnchorPoint 는 대상 사각형 안의 비율 위치 (0,0 왼쪽 아래 ~ 1,1 오른쪽 위) 입니다.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class RelativeLayout : MonoBehaviour
	{
		public Transform LeftAnchorTarget;
		public Vector2 LeftAnchorPoint = new Vector2(1f, 0.5f);
		public Transform RightAnchorTarget;
		public Vector2 RightAnchorPoint = new Vector2(0f, 0.5f);

		public void UpdateNow()
		{
			var rectTransform = transform as RectTransform;
			if (rectTransform == null || LeftAnchorTarget == null || RightAnchorTarget == null)
				return;

			Vector3 left = GetAnchorWorldPosition(LeftAnchorTarget, LeftAnchorPoint);
			Vector3 right = GetAnchorWorldPosition(RightAnchorTarget, RightAnchorPoint);

			Transform parent = rectTransform.parent;
			if (parent != null)
			{
				left = parent.InverseTransformPoint(left);
				right = parent.InverseTransformPoint(right);
			}

			float width = Mathf.Max(0f, right.x - left.x);
			rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);

			Vector3 localPosition = rectTransform.localPosition;
			localPosition.x = left.x + width * rectTransform.pivot.x;
			rectTransform.localPosition = localPosition;
		}

		static Vector3 GetAnchorWorldPosition(Transform target, Vector2 anchorPoint)
		{
			var rectTarget = target as RectTransform;
			if (rectTarget == null)
				return target.position;

			Rect rect = rectTarget.rect;
			return rectTarget.TransformPoint(new Vector3(rect.xMin + rect.width * anchorPoint.x, rect.yMin + rect.height * anchorPoint.y, 0f));
		}
	}
}
