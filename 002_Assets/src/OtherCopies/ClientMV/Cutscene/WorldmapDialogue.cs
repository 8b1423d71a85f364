/*
 * Shows a worldmap dialogue on top of DialogueBase. Initialize builds a full-width ribbon banner
 * with a text child, and GetBoxTemplate picks each character box layout from which of the four
 * boxes exist. The projectile, ribbon and shake effects each take a CutsceneController lock under
 * their own tag, free it in their tween's OnComplete, and pass that tween to EasyAddToTweenKeeper.
 * Ribbon and shake durations are divided by TimeScale.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using static ClientMV.Data.DB;
using ClientMV.CommonTools;
using ClientMV.Localization;


namespace ClientMV.Cutscene
{
	public partial class WorldmapDialogue : DialogueBase
	{
		// Public methods

		public void Initialize()
		{
			// 사용되는 리소스가 박스 초기화에 포함되므로 제일 먼저 수행
			base.Initialize();

			// 캐릭터 박스 로드
			templates = LoadTemplates("CharacterBox World");

			// 리본 초기화
			ribbon = new GameObject("Ribbon");
			ribbon.AddComponent<Image>();
			RectTransform ribbonTr = ribbon.GetOrAddComponent<RectTransform>();
			ribbonTr.SetParent(transform);
			ribbonTr.localPosition = Vector3.zero;
			ribbonTr.localRotation = Quaternion.identity;
			ribbonTr.localScale = Vector3.one;

			// Anchors span the full width at mid-height; zeroing the x offsets makes the ribbon
			// exactly as wide as its parent while keeping its height offsets.
			ribbonTr.anchorMin = new Vector2(0f, 0.5f);
			ribbonTr.anchorMax = new Vector2(1f, 0.5f);
			ribbonTr.offsetMin = new Vector2(0f, ribbonTr.offsetMin.y);
			ribbonTr.offsetMax = new Vector2(0f, ribbonTr.offsetMax.y);

			// 리본 텍스트 초기화
			GameObject textGo = new GameObject("Text");
			textGo.transform.SetParent(ribbonTr);
			textGo.transform.localPosition = Vector3.zero;
			textGo.transform.localRotation = Quaternion.identity;
			textGo.transform.localScale = Vector3.one;

			ribbonText = textGo.AddComponent<Text>();
			ribbonText.rectTransform.anchorMin = Vector2.zero;
			ribbonText.rectTransform.anchorMax = Vector2.one;
			ribbonText.rectTransform.offsetMin = Vector2.zero;
			ribbonText.rectTransform.offsetMax = Vector2.zero;
			ribbonText.font = FontManager.FindFont("AnimeAce2_reg");
			ribbonText.fontSize = 20;
			ribbonText.color = Color.black;
			ribbonText.alignment = TextAnchor.MiddleCenter;
			ribbonText.horizontalOverflow = HorizontalWrapMode.Wrap;

			var canvasGroup = ribbon.AddComponent<CanvasGroup>();
			canvasGroup.alpha = 0f;
		}

		public override CharacterBoxTemplateData GetBoxTemplate(int index)
		{
			// Box 0 depends on the other boxes: with neither box 2 nor box 3 it gets World1Duo,
			// with only box 3 it gets TrioRightWeighted, and with box 2 it gets TrioLeftWeighted
			// whatever box 3 is.
			switch (index)
			{
				case 0:
					if (GetBox(2) == null)
					{
						return GetBox(3) == null ?
							templates[CharacterBoxType.World1Duo] :
							templates[CharacterBoxType.World1TrioRightWeighted]
						;
					}
					else
					{
						return templates[CharacterBoxType.World1TrioLeftWeighted];
					}

				case 1:
					return GetBox(3) == null ?
						templates[CharacterBoxType.World2Duo] :
						templates[CharacterBoxType.World2Trio]
					;

				case 2:
					return templates[CharacterBoxType.World3];

				case 3:
					return templates[CharacterBoxType.World4];

				// Indices outside 0 to 3 log an error and return null, which callers must handle.
				default:
					Debug.LogError("잘못된 인덱스 접근입니다.");
					return null;
			}
		}

		public override void OpenSpeechBubble(string key, string text)
		{
			CharacterBox box = GetBox(key);
			// The bubble goes at the box's local position plus the box's own speech offset.
			OpenSpeechBubble(key, box.transform.localPosition + box.GetSpeechBubbleOffset(), text, box.FacePivot.gameObject);
		}

		// ※ 스킵에 대비 해서 번잡하더라도 안전한 방식 채택 (무한으로 Effect가 쌓이면 안 됨)
		public void FireProjectile(string from, string to, string projectilePath, string hitEffectPath)
		{
			// 연출 잠금
			CutsceneController.Lock("WorldmapDialogue.FireProjectile");

			CharacterBox fromBox = GetBox(from);
			CharacterBox toBox = GetBox(to);
			ParticleSystem projectilePrefab = BundleResources.Load<ParticleSystem>(projectilePath);
			ParticleSystem instance = Instantiate(projectilePrefab);
			instance.transform.SetParent(transform);
			instance.transform.position = fromBox.FacePivot.position;
			instance.transform.localRotation = Quaternion.identity;
			instance.transform.localScale = Vector3.one;
			instance.Play();

			// Travel time is fixed at 0.3 s and is not divided by TimeScale.
			float speed = 0.3f;
			float delay = 0f;
			Sequence seq = DOTween.Sequence();
			// Moving to the current position acts as a wait of delay seconds before the flight; at
			// 0 it adds no time.
			seq.Append(instance.transform.DOMove(instance.transform.position, delay));
			seq.Append(instance.transform.DOMove(toBox.FacePivot.position, speed).SetEase(Ease.OutQuad));
			// The hit effect is re-parented to this dialogue so it does not stay under the
			// projectile, which is destroyed right after.
			seq.OnComplete(() =>
			{
				// 이펙트 발동
				EffectTool.PlayOnce(hitEffectPath, instance.transform, true, effect => effect.transform.SetParent(transform));

				// 연출 잠금 해제
				CutsceneController.Free("WorldmapDialogue.FireProjectile");

				// 투사체 파괴
				Destroy(instance.gameObject);
			});
			CutsceneController.EasyAddToTweenKeeper(seq);
		}

		public void HitCharacter(string key)
		{
			// Takes no cutscene lock, unlike the other effects here.
			CharacterBox box = GetBox(key);

			// 재생
			box.PlayDamaged();
		}

		public void ShowRibbon(string text)
		{
			float duration = CutsceneDataRepository.PresentationData.ShowRibbonDuration;
			duration /= CutsceneController.TimeScale;

			// 연출 잠금
			CutsceneController.Lock("WorldmapDialogue.ShowRibbon");

			// 초기화
			ribbonText.CheckDefaultFont().text = text;

			RectTransform ribbonTr = ribbon.GetComponent<RectTransform>();
			// Moved last among its siblings so it draws above them.
			ribbonTr.SetAsLastSibling();
			// Y scale going from 0 to 1 opens the ribbon vertically while alpha fades in over the
			// same time. Only the fade tween frees the lock and goes to the keeper.
			ribbonTr.localScale = new Vector3(1f, 0f, 1f);

			// 리본 와이프
			ribbonTr.DOScaleY(1f, duration);

			// 리본 페이드인
			CanvasGroup ribbonCanvasGroup = ribbon.GetComponent<CanvasGroup>();
			float alpha = 0f;
			// The fade tweens a captured local copy of alpha and writes each step to the
			// CanvasGroup.
			var tween = DOTween.To(() => alpha, (alpha_) =>
			{
				alpha = alpha_;
				ribbonCanvasGroup.alpha = alpha_;
			}, 1f, duration);
			tween.OnComplete(() =>
			{
				// 연출 잠금 해제
				CutsceneController.Free("WorldmapDialogue.ShowRibbon");
			});
			CutsceneController.EasyAddToTweenKeeper(tween);
		}

		public void HideRibbon()
		{
			float duration = CutsceneDataRepository.PresentationData.HideRibbonDuration;
			duration /= CutsceneController.TimeScale;

			// 연출 잠금
			CutsceneController.Lock("WorldmapDialogue.HideRibbon");

			// 리본 와이프
			RectTransform ribbonTr = ribbon.GetComponent<RectTransform>();
			// Resetting to full scale first means the hide always plays from fully open, even
			// after an interrupted show; the fade likewise always starts from 1.
			ribbonTr.localScale = Vector3.one;
			ribbonTr.DOScaleY(0f, duration);

			// 리본 페이드아웃
			CanvasGroup ribbonCanvasGroup = ribbon.GetComponent<CanvasGroup>();
			float alpha = 1f;
			var tween = DOTween.To(() => alpha, (alpha_) =>
			{
				alpha = alpha_;
				ribbonCanvasGroup.alpha = alpha_;
			}, 0f, duration);
			tween.OnComplete(() =>
			{
				// 연출 잠금 해제
				CutsceneController.Free("WorldmapDialogue.HideRibbon");
			});
			CutsceneController.EasyAddToTweenKeeper(tween);
		}

		public void ShakeBoxAll()
		{
			float duration = CutsceneDataRepository.PresentationData.ShakeDuration;
			float strength = CutsceneDataRepository.PresentationData.ShakeStrength;
			int vibrato = CutsceneDataRepository.PresentationData.ShakeVibrato;
			duration /= CutsceneController.TimeScale;

			// 연출 잠금
			CutsceneController.Lock("WorldmapDialogue.ShakeBoxAll");
			
			Sequence seq = DOTween.Sequence();
			// Join starts every shake at the same time, so the sequence lasts one shake duration;
			// missing boxes are skipped.
			for (int i = 0; i < NUM_CHARACTER_BOXES; ++i)
			{
				CharacterBox box = GetBox(i);
				if (box != null)
				{
					// Strength applies on x and y only, so the boxes never move in depth.
					seq.Join(box.transform.DOShakePosition(duration, new Vector3(strength, strength), vibrato));
				}
			}
			seq.OnComplete(() =>
			{
				// 연출 잠금 해제
				CutsceneController.Free("WorldmapDialogue.ShakeBoxAll");
			});
			CutsceneController.EasyAddToTweenKeeper(seq);
		}
	}
}
