/*
 * Dims the canvas around a movable "Target" rectangle by sizing four dim rectangles to surround
 * it, and animates that target to move and scale onto a point. Initialize must run first: it finds
 * the children, creates the chore around the AdjustPositions coroutine and hides the object. Focus
 * and Hide hold a CutsceneController lock under their own tag, start the chore so the dims follow
 * the changing target, and free the lock when the scale tween completes. QuickHide and Kill stop
 * the Focus tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using ClientMV.UI;
using static ClientMV.Data.DB;


namespace ClientMV.Cutscene
{
	public partial class Spotlight : MonoBehaviour
	{
		// Public methods

		public void Initialize()
		{
			spot = transform.FindChildByName<RectTransform>("Target");

			dimTransforms[0] = transform.FindChildByName<RectTransform>("Bottom-Left Dim");
			dimTransforms[1] = transform.FindChildByName<RectTransform>("Left-Top Dim");
			dimTransforms[2] = transform.FindChildByName<RectTransform>("Top-Right Dim");
			dimTransforms[3] = transform.FindChildByName<RectTransform>("Right-Bottom Dim");

			adjustPositionsChore = Chore.Create(AdjustPositions);

			gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
			if (adjustPositionsChore != null && adjustPositionsChore.IsExecuting) adjustPositionsChore.Cancel();
		}


		// Private methods

		private System.Collections.IEnumerator AdjustPositions()
		{
			// Loops only while the spot transform keeps changing, so the first frame with no
			// change ends the coroutine.
			while (spot.transform.hasChanged)
			{
				spot.transform.hasChanged = false;  // 중요: OnUpdate가 끝나고 변경이 일어나의 방지
				ResizeDimRects();
				yield return WaitFor.Update();
			}
		}

		public void ResizeDimRects()
		{
			// Halving gives half-extents around a centred origin. For example, with a 1000x600
			// canvas and the spot from (-100,-50) to (200,150), the widths are 400, 300 and 300
			// and the heights are 250, 200 and 150. Dim 0 sits at (-500,-300) with size 400x450,
			// dim 1 at (-500,150) with size 700x150, dim 2 at (200,-50) with size 300x350, and dim
			// 3 at (-100,-300) with size 600x250.
			Vector2 canvasSize = gameObject.GetComponentInParent<Canvas>().GetSize() * 0.5f;
			Vector3[] worldCorners = new Vector3[4];
			spot.GetWorldCorners(worldCorners);

			float notchTop = 0;
			float notchRight = 0;
			float notchLeft = 0;
			float notchBottom = 0;
			NotchSupport notch = GetComponentInParent<NotchSupport>();
			if (notch != null && NotchSupport.Enabled)
			{
				notchLeft = notch.MarginLeft;
				notchRight = notch.MarginRight;
				notchTop = notch.MarginTop;
				notchBottom = notch.MarginBottom;
			}

			// 노치 보정
			Vector3 cornerMin = transform.InverseTransformPoint(worldCorners[0]);
			// Clamping to the canvas keeps every width and height non-negative when the spot
			// extends past an edge.
			cornerMin = Vector3.Max(cornerMin, -canvasSize);
			Vector3 cornerMax = transform.InverseTransformPoint(worldCorners[2]);
			cornerMax = Vector3.Min(cornerMax, canvasSize);

			float dim0Width = cornerMin.x - (-canvasSize.x);
			float dim1Width = cornerMax.x - cornerMin.x;
			float dim2Width = canvasSize.x - cornerMax.x;

			float dim0Height = cornerMin.y - (-canvasSize.y);
			float dim1Height = cornerMax.y - cornerMin.y;
			float dim2Height = canvasSize.y - cornerMax.y;

			// 배치
			// 순서도:
			// 0
			//   1
			//     2
			//       3

			dimTransforms[0].localPosition = new Vector3(-canvasSize.x - notchLeft, -canvasSize.y - notchBottom);
			// Notch margins only enlarge edges lying on the canvas border, so the dims also cover
			// the notch areas.
			dimTransforms[0].sizeDelta = new Vector2(dim0Width + notchLeft, dim0Height + dim1Height + notchBottom);

			dimTransforms[1].localPosition = new Vector3(-canvasSize.x - notchLeft, cornerMax.y);
			dimTransforms[1].sizeDelta = new Vector2(dim0Width + dim1Width + notchLeft, dim2Height + notchTop);

			dimTransforms[2].localPosition = new Vector3(cornerMax.x, cornerMin.y);
			dimTransforms[2].sizeDelta = new Vector2(dim2Width + notchRight, dim1Height + dim2Height + notchTop);

			dimTransforms[3].localPosition = new Vector3(cornerMin.x, -canvasSize.y - notchBottom);
			dimTransforms[3].sizeDelta = new Vector2(dim1Width + dim2Width + notchRight, dim0Height + notchBottom);
		}

		public void Focus(GameObject target, float scale, System.Action onComplete=null)
		{
			Vector3 localPos = target.transform.position;
			// With w = 1 the vector is treated as a point, so the matrix translation applies; z is
			// then dropped to keep the spot on the canvas plane.
			localPos = transform.worldToLocalMatrix * new Vector4(localPos.x, localPos.y, localPos.z, 1f);
			localPos.z = 0f;

			Focus(localPos, scale, onComplete);
		}

		public void Focus(Vector3 localPosition, float scale, System.Action onComplete=null)
		{
			float duration = CutsceneDataRepository.PresentationData.FocusMoveDuration;
			float outFocusScale = CutsceneDataRepository.PresentationData.OutFocusScale;
			Ease ease = CutsceneDataRepository.PresentationData.FocusMoveEase;
			// A higher cutscene speed shortens the tween: 0.5 s at TimeScale 2 becomes 0.25 s.
			duration /= CutsceneController.TimeScale;

			CutsceneController.Lock("Spotlight.Focus");
			// Setting the start scale before Execute marks the transform changed, so the
			// AdjustPositions loop begins.
			spot.transform.localScale = new Vector3(outFocusScale, outFocusScale, 1f);
			gameObject.SetActive(true);
			adjustPositionsChore.Execute();

			moveTween = spot.transform.DOLocalMove(localPosition, duration).SetEase(ease);
			// Only the scale tween frees the lock and calls onComplete; both tweens share one
			// duration.
			scaleTween = spot.transform.DOScale(scale, duration).SetEase(ease).OnComplete(() =>
			{
				CutsceneController.Free("Spotlight.Focus");
				onComplete?.Invoke();
			});
		}

		public void QuickHide()
		{
			gameObject.SetActive(false);
			// Kill(true) completes any running Focus tweens, so their OnComplete still frees the
			// lock and runs the callback.
			Kill(true);
		}

		public void Hide()
		{
			float duration = CutsceneDataRepository.PresentationData.FocusHideDuration;
			float outFocusScale = CutsceneDataRepository.PresentationData.OutFocusScale;
			Ease ease = CutsceneDataRepository.PresentationData.FocusHideEase;
			duration /= CutsceneController.TimeScale;

			CutsceneController.Lock("Spotlight.Hide");
			adjustPositionsChore.Execute();

			Tweener scaleTween = spot.transform.DOScale(new Vector3(outFocusScale, outFocusScale, 1f), duration).SetEase(ease);
			// Nothing changes the transform before Execute here, so resizing on each tween update
			// keeps the dims in step even if the coroutine stops at once.
			scaleTween.OnUpdate(() => ResizeDimRects());

			scaleTween.OnComplete(() =>
			{
				gameObject.SetActive(false);
				CutsceneController.Free("Spotlight.Hide");
				Kill(true);
			});
		}

		public void Kill(bool complete=false)
		{
			// Fields are nulled after killing, so a repeated call does nothing.
			if (moveTween != null && moveTween.IsActive()) { moveTween.Kill(complete); moveTween = null; }
			if (scaleTween != null && scaleTween.IsActive()) { scaleTween.Kill(complete); scaleTween = null; }
		}
	}
}
