/*
 * Draws a guide arrow from one point to another during cutscenes. Awake builds a child canvas and
 * one hidden arrow instance, which ShowTargetingArrow and HideTargetingArrow then reuse. Each call
 * locks cutscene input under its own key until its tween ends. A counter pairs shows with hides,
 * and the looping flash tween is stored in ActiveTweenPool under the arrow's hash code so a hide
 * can kill it.
 */
using static ClientMV.Data.DB;
using ClientMV.Sound;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.Cutscene
{
	public class ArrowUI : MonoBehaviour
	{
		public float originalArrowLength { get; private set; }

		private RectTransform targetingArrow;
		private Canvas arrowCanvas;
		/// <summary>
		/// Each show adds one and each hide subtracts one, so a wrong crossing of zero marks an
		/// unpaired call.
		/// </summary>
		private int arrowCount;


		private void Awake()
		{
			Initialize();
		}

		protected void Initialize()
		{
			arrowCount = 0;

			var canvasObj = new GameObject("ArrowCanvas");
			arrowCanvas = canvasObj.GetOrAddComponent<Canvas>();
			arrowCanvas.overrideSorting = true;
			arrowCanvas.GetOrAddComponent<CanvasRenderer>();
			arrowCanvas.transform.SetParent(transform);

			var arrowCanvasRect = arrowCanvas.GetOrAddComponent<RectTransform>();
			arrowCanvasRect.localPosition = Vector3.zero;
			arrowCanvasRect.localRotation = Quaternion.identity;
			arrowCanvasRect.localScale = Vector3.one;
			arrowCanvasRect.anchorMin = Vector2.zero;
			arrowCanvasRect.anchorMax = Vector2.one;
			arrowCanvasRect.offsetMin = Vector2.zero;
			arrowCanvasRect.offsetMax = Vector2.zero;

			var arrowUIPrefab = BundleResources.Load<RectTransform>("Prefabs/UI/Arrow_Tutorial");
			targetingArrow = Instantiate<RectTransform>(arrowUIPrefab, transform);
			targetingArrow.SetActive(false);
			// The arrow is moved onto the arrow canvas so that canvas's overrideSorting controls
			// how it sorts.
			targetingArrow.SetParent(arrowCanvas.transform);

			originalArrowLength = targetingArrow.sizeDelta.x;
		}

		public void ShowTargetingArrow(Vector3 fromPosition, Vector3 toPosition, bool overrideSorting)
		{
			++arrowCount;

			// Example: after an unpaired hide the count is -1, so the next show only brings it to
			// 0 and returns without drawing.
			if (arrowCount <= 0)
			{
				Debug.Log("ShowTargetingArrow is Unpaired : " + arrowCount);
				return;
			}

			float APPEAR_DURATION = CutsceneDataRepository.PresentationData.TargetingArrowFadeInDuration;      // 등장 연출 시간
			float STRETCH_DURATION = CutsceneDataRepository.PresentationData.TargetingArrowStretchDuration;      // 화살표가 늘어나는 시간
			Ease STRETCH_EASE = CutsceneDataRepository.PresentationData.TargetingArrowStrechEase;      // 화살표가 늘어나는 Ease
			float FLASH_DURATION = CutsceneDataRepository.PresentationData.TargetingArrowFlashDuration;      // 화살표 Flash 주기
			Ease FLASH_EASE = CutsceneDataRepository.PresentationData.TargetingArrowFlashEase;      // 화살표 Flash Ease

			// 컷신 스테이지 클릭/스킵 막기
			CutsceneController.Lock("ArrowUI.ShowTargetingArrow");

			// 화살표 초기화
			var diff = toPosition - fromPosition;
			var distance = diff.magnitude;
			// The arrow starts at zero width, and its local +X axis is turned toward the target.
			// For example, diff (0,10,0) rotates it 90 degrees about Z, and the stretch grows it
			// to width 10.
			targetingArrow.sizeDelta = new Vector2(0, targetingArrow.sizeDelta.y);
			targetingArrow.localPosition = fromPosition;
			targetingArrow.localRotation = Quaternion.FromToRotation(Vector3.right, diff.normalized);
			targetingArrow.localScale = Vector3.one;
			targetingArrow.SetAsLastSibling();
			targetingArrow.SetActive(true);

			// 들어오는 연출
			var canvasGroup = targetingArrow.GetOrAddComponent<CanvasGroup>();
			canvasGroup.alpha = 0;
			canvasGroup.DOFade(1, APPEAR_DURATION);

			// 캔버스 설정
			arrowCanvas.overrideSorting = overrideSorting;

			var seq = DOTween.Sequence();
			seq.Append(targetingArrow.DOSizeDelta(new Vector2(distance, targetingArrow.sizeDelta.y), STRETCH_DURATION).SetEase(STRETCH_EASE));
			// The show lock is released only after the stretch ends. The flash then yoyoes toward
			// alpha 0.5 without end until a hide kills it by the same hash key.
			seq.OnComplete(() =>
			{
				CutsceneController.Free("ArrowUI.ShowTargetingArrow");

				// Flash 연출
				var tween = canvasGroup.DOFade(0.5f, FLASH_DURATION).SetEase(FLASH_EASE).SetLoops(-1, LoopType.Yoyo);
				ActiveTweenPool.Instance.Add(targetingArrow.GetHashCode(), tween);
			});

			// 사운드
			SoundModule.PlaySoundGroup("UI_Tutorial_Guide");
		}

		public void HideTargetingArrow()
		{
			--arrowCount;

			// With a count of 2, one hide leaves 1 and still fades the arrow out.
			if (arrowCount < 0)
			{
				Debug.Log("HideTargetingArrow is Unpaired : " + arrowCount);
				return;
			}

			float FADE_OUT_DURATION = CutsceneDataRepository.PresentationData.TargetingArrowFadeOutDuration;      // 퇴장 연출 시간

			// 컷신 스테이지 클릭/스킵 막기
			CutsceneController.Lock("ArrowUI.HideTargetingArrow");

			// The flash loop is stopped first because it animates the same CanvasGroup alpha as
			// the fade-out.
			ActiveTweenPool.Instance.Kill(targetingArrow.GetHashCode());

			var canvasGroup = targetingArrow.GetOrAddComponent<CanvasGroup>();
			var tween = canvasGroup.DOFade(0, FADE_OUT_DURATION);
			tween.OnComplete(() =>
			{
				targetingArrow.SetActive(false);

				CutsceneController.Free("ArrowUI.HideTargetingArrow");
			});
		}

	}
}
