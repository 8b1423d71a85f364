/*
 * Cycles randomly chosen tip sentences on a Text with fades. Once Awake has set it up, enabling
 * the object hides the text and, after a start delay, runs a loop that cross-fades to a new
 * sentence and reschedules itself each interval. Disabling kills both the loop and any running
 * fade. A ResetTipSentences message swaps the pool that sentences are picked from.
 */
using DG.Tweening;
using Melvezo;
using Melvezo.HttpModule;
using IxmeZa;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace ClientMV.UI
{
	/// <summary>
	/// 팁 문장을 연출을 곁들여 출력합니다.
	/// </summary>
	public partial class TipPresenter:MonoBehaviour
	{
		private void Awake()
		{
			if (GameSystem.IsInitialized)
			{
				GameSystem.RegisterObject(this);
			}

			Initialize();
		}

		private void OnDestroy()
		{
			if (GameSystem.IsInitialized)
			{
				GameSystem.UnregisterObject(this);
			}
		}

		private void OnEnable()
		{
			// This stays false when no Text was found, so an object hidden that way never starts
			// or stops fades.
			if (isInitialized)
			{
				// 활성화되면 팁 텍스트를 즉시 투명하게 만듭니다.
				TargetTextComponent.color = TargetTextComponent.color.OverrideAlpha(0.0f);

				// 일정 시간이 지난 후 연출을 재생합니다.
				currentPresentationSequence = DOVirtualEx.DelayedCallFix(StartWaitingDuration, () => { PlayPresentation(TipPresentationInterval); });
			}
		}

		private void OnDisable()
		{
			if (isInitialized)
			{
				StopPresentation();
			}
		}

		private void Initialize()
		{
			// 타겟 Text 컴포넌트가 올바른지 점검합니다.
			if (TargetTextComponent == null)
			{
				Debug.LogWarning($"{gameObject.name} : TargetTextComponent가 설정되지 않았습니다. 자식 오브젝트를 탐색합니다.");

				TargetTextComponent = GetComponentInChildren<Text>();

				if (TargetTextComponent == null)
				{
					Debug.LogWarning($"{gameObject.name} : 적절한 Text 컴포넌트를 찾지 못했습니다. 오브젝트를 숨깁니다.");

					gameObject.SetActive(false);

					return;
				}
			}

			tipSentenceKeys = new TipSentenceKeys();

			tipSentencePicker = new TipSentenceRandomPicker(tipSentenceKeys);

			isInitialized = true;
		}

		private void SetRandomTipSentence()
		{
			var targetTipSentence = tipSentencePicker.GetRandomTipSentence();

			TargetTextComponent.text = targetTipSentence;
		}

		private void PlayPresentation(float loopInterval)
		{
			// Each pass starts a fade and then schedules the next pass, so one call keeps the loop
			// running until StopPresentation kills the pending call.
			CrossFadeAndSetNextTipSentence();

			currentPresentationSequence = DOVirtualEx.DelayedCallFix(loopInterval, () =>
			{
				PlayPresentation(loopInterval);
			});
		}

		private void StopPresentation()
		{
			if (currentPresentationSequence != null)
			{
				// Killing without completing skips pending callbacks, so no new sentence is picked
				// after disabling.
				currentPresentationSequence.Kill(false);
			}

			if (crossFadeSequence != null)
			{
				crossFadeSequence.Kill(false);
			}
		}

		private void CrossFadeAndSetNextTipSentence()
		{
			if (crossFadeSequence != null)
			{
				// A fade still running from the last pass is dropped. With a FadeDuration of 0.5,
				// a full change takes 1 second: 0.5 out and 0.5 in.
				crossFadeSequence.Kill(false);
			}

			crossFadeSequence = DOTween.Sequence();

			// 출력 중인 텍스트가 투명해지면
			crossFadeSequence.Append(TargetTextComponent.DOFade(0.0f, FadeDuration));

			// 다음 텍스트를 선정합니다.
			crossFadeSequence.AppendCallbackFix(() => { SetRandomTipSentence(); });

			// 다음 텍스트를 출력합니다.
			crossFadeSequence.Append(TargetTextComponent.DOFade(1.0f, FadeDuration));
		}

		#region 메시지 핸들러

		[Handler]
		private void OnMessage(ResetTipSentences msg)
		{
			// Filter가 null인 경우 모든 팁을 출력 대상에 포함합니다.
			tipSentenceKeys = msg.Filter != null
				? new TipSentenceKeys(msg.Filter)
				: new TipSentenceKeys();

			tipSentencePicker = new TipSentenceRandomPicker(tipSentenceKeys);
		}
		public partial class ResetTipSentences:MessageBase
		{
			
		}

		#endregion 메시지 핸들러
	}
}
