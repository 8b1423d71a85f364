/*
 * Draws one tutorial targeting arrow on its own canvas, which can override sorting and is
 * stretched over this object. Initialize builds that canvas and a hidden arrow instance from the
 * Arrow_Tutorial prefab. ShowTargetingArrow places, rotates, fades in and stretches the arrow
 * between two points, then starts a looping half-fade flash, and HideTargetingArrow stops the
 * flash and fades the arrow out. An arrowCount counter pairs Show and Hide calls, and each
 * animation holds a CutsceneController lock until it finishes.
 */
using static ClientMV.Data.DB;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Melvezo;

using IxmeZa;

using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;

using ClientMV.Sound;

namespace ClientMV.Cutscene
{
	public partial class ArrowUI : MonoBehaviour
	{

		/// <summary>
		/// Arrow width as instantiated from the prefab, read in Initialize before
		/// ShowTargetingArrow zeroes it.
		/// </summary>
		public float originalArrowLength { get; private set; }

		private void Awake()
		{
			Initialize();
		}

		protected void Initialize( )
		{
			arrowCount = 0;

			// ArrowCanvas
			GameObject arrowCanvasGO = new GameObject("ArrowCanvas");
			arrowCanvas = arrowCanvasGO.GetOrAddComponent<Canvas>();
			arrowCanvas.overrideSorting = true;

			arrowCanvasGO.GetOrAddComponent<CanvasRenderer>();
			arrowCanvas.transform.SetParent(transform);
			RectTransform arrowCanvasRT = arrowCanvas.GetOrAddComponent<RectTransform>();
			arrowCanvasRT.localPosition = Vector3.zero;
			arrowCanvasRT.localRotation = Quaternion.identity;
			arrowCanvasRT.localScale = Vector3.one;
			arrowCanvasRT.anchorMin = Vector2.zero;     // 좌하단에 정렬
			arrowCanvasRT.anchorMax = Vector2.one;      // 우상단에 정렬
			// Zero offsets combined with full-stretch anchors make the canvas fill this object's
			// rect exactly.
			arrowCanvasRT.offsetMin = Vector2.zero;
			arrowCanvasRT.offsetMax = Vector2.zero;

			// TargetingArrow
			var prefab = BundleResources.Load<RectTransform>("Prefabs/UI/Arrow_Tutorial");
			targetingArrow = Instantiate(prefab, transform);
			targetingArrow.gameObject.SetActive(false);
			// Reparenting puts the arrow under the arrow canvas, so its draw order follows that
			// canvas's sorting.
			targetingArrow.SetParent(arrowCanvas.transform);

			originalArrowLength = targetingArrow.sizeDelta.x;
		}

		public void ShowTargetingArrow(Vector3 fromPosition, Vector3 toPosition, bool overrideSorting)
		{
			arrowCount++;
			// Show increments and Hide decrements, so a count at or below zero here means earlier
			// hides outnumbered shows. For example, two hides followed by one show leave -1, and
			// nothing is drawn.
			if (arrowCount <= 0)
			{
				Debug.Log("ShowTargetingArrow is Unpaired : " + arrowCount);
				return;
			}

			float FADE_IN_DURATION = CutsceneDataRepository.PresentationData.TargetingArrowFadeInDuration;
			float STRETCH_DURATION = CutsceneDataRepository.PresentationData.TargetingArrowStretchDuration;
			Ease STRETCH_EASE = CutsceneDataRepository.PresentationData.TargetingArrowStrechEase;

			float FLASH_DURATION = CutsceneDataRepository.PresentationData.TargetingArrowFlashDuration;
			Ease FLASH_EASE = CutsceneDataRepository.PresentationData.TargetingArrowFlashEase;

			CutsceneController.Lock("ArrowUI.ShowTargetingArrow");

			Vector3 targetingArrowVector = toPosition - fromPosition;
			float vectorLength = targetingArrowVector.magnitude;
			// Width starts at 0 and the sequence grows it to the distance between the points, so
			// the arrow extends out from fromPosition. The rotation turns the prefab's +x
			// direction toward the target.
			targetingArrow.sizeDelta = new Vector2(0, targetingArrow.sizeDelta.y);

			targetingArrow.localPosition = fromPosition;
			targetingArrow.localRotation = Quaternion.FromToRotation(Vector3.right, targetingArrowVector.normalized);
			targetingArrow.localScale = Vector3.one;
			targetingArrow.SetAsLastSibling();

			targetingArrow.gameObject.SetActive(true);

			CanvasGroup targetingArrowCanvasGroup = targetingArrow.GetOrAddComponent<CanvasGroup>();
			targetingArrowCanvasGroup.alpha = 0;
			// This fade-in runs alongside the stretch rather than inside the sequence.
			targetingArrowCanvasGroup.DOFade(1, FADE_IN_DURATION);

			arrowCanvas.overrideSorting = overrideSorting;


			Sequence sequence = DOTween.Sequence();
			sequence.Append(targetingArrow.DOSizeDelta(new Vector2(vectorLength, targetingArrow.sizeDelta.y), STRETCH_DURATION).SetEase(STRETCH_EASE));
			// The lock is released only when the stretch ends. The endless yoyo between full and
			// half alpha is stored under the arrow's hash code so that Hide can find and kill it.
			sequence.OnComplete(() =>
				{
					CutsceneController.Free("ArrowUI.ShowTargetingArrow");

					Tweener twn = targetingArrowCanvasGroup.DOFade(0.5f, FLASH_DURATION).SetEase(FLASH_EASE).SetLoops(-1, LoopType.Yoyo);
					ActiveTweenPool.Instance.Add(targetingArrow.GetHashCode(), twn);
				});

			SoundModule.PlaySoundGroup("UI_Tutorial_Guide");
		}

		public void HideTargetingArrow()
		{
			arrowCount--;
			// A negative count here means there was no matching show, so nothing is faded and no
			// lock is taken.
			if (arrowCount < 0)
			{
				Debug.Log("HideTargetingArrow is Unpaired : " + arrowCount);
				return;
			}

			float FADE_OUT_DURATION = CutsceneDataRepository.PresentationData.TargetingArrowFadeOutDuration;

			CutsceneController.Lock("ArrowUI.HideTargetingArrow");

			// The pooled flash loop is killed first so that it stops driving the same CanvasGroup
			// alpha that the fade-out animates.
			ActiveTweenPool.Instance.Kill(targetingArrow.GetHashCode());

			CanvasGroup targetingArrowCanvasGroup = targetingArrow.GetOrAddComponent<CanvasGroup>();
			// The arrow is deactivated and the lock freed only when the fade reaches 0.
			targetingArrowCanvasGroup.DOFade(0, FADE_OUT_DURATION).OnComplete(() =>
			{
				targetingArrow.gameObject.SetActive(false);
				CutsceneController.Free("ArrowUI.HideTargetingArrow");
			});

		}
	}
}
