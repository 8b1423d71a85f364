/*
 * Drives the closing screen of the leader-acquisition sequence. Awake runs Init, which caches
 * child objects and registers the timeline actions. Setup then loads the leader's card image and
 * texts and pre-pools its effect prefabs. StartPresentation plays the timeline and schedules the
 * effect prefabs. The timeline's "Clickable" and "InfoAppear" actions unlock tap input and fade in
 * the info panel. Ending by tap, select button or the 20-second timeout goes through SafeEnd,
 * which sends Completed or Interrupted once and stops the pending tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using DG.Tweening.Plugins.Options;
using IxmeZa;
using EvtaRel;
using EvtaRel.Data;
using ClientMV;
using ClientMV.AssetBundle;
using ClientMV.CommonTools;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Devtool;
using ClientMV.Devtool.ProfileModule;
using ClientMV.Localization;
using ClientMV.Network;
using ClientMV.Network.ResponseObject;
using ClientMV.Presentation;
using ClientMV.Presentation.CoinAnimation;
using ClientMV.Presentation.ScratchPresentation;
using ClientMV.Presentation.Story;
using ClientMV.UI;
using ClientMV.UI.Battle;
using ClientMV.UI.Battle.Presentation;
using ClientMV.UI.Modal;

/// <summary>지도자 획득 말미 연출.</summary>
public partial class LeaderGetEndPresentation : MonoBehaviour
{
	public bool IsPlaying { get; private set; }

	void Awake()
	{
		Init();
	}

	void OnDestroy()
	{
		SafeEnd(false);
	}

	/// <summary>리소스 로드 등 준비 단계. Init과 Setup을 분리하여 준비 완료 후 일괄 연출 시작 가능.</summary>
	public void Setup(String leaderName)
	{
		// While isSetup is true the object is prepared but not started, so SafeEnd can still
		// report an interruption even though IsPlaying is false.
		isSetup = true;
		// Clears the previous run: rewinds the director, hides tap input, re-enables the select
		// button, restores the anchor's default Y and destroys effects spawned last time.
		Reset();
		targetLeaderName = leaderName;

		// Runs after Reset so any tall-screen shift is added to the restored default Y instead of
		// stacking on an earlier shift.
		AdjustScreenRatio();

		leaderSprite = AssetBundleManager.TryLoadHqCardImageAsset(targetLeaderName);

		Image leaderImage = (Image)gameObject.FindChildByName(typeof(Image), "LeaderImage");
		Image leaderImageGlow = (Image)gameObject.FindChildByName(typeof(Image), "LeaderImageGlow");

		leaderImage.sprite = leaderSprite;
		leaderImageGlow.sprite = leaderSprite;

		Text nameText = (Text)gameObject.FindChildByName(typeof(Text), "NameText");
		Text descText = (Text)gameObject.FindChildByName(typeof(Text), "DescriptionText");
		Text titleText = (Text)gameObject.FindChildByName(typeof(Text), "LeaderTitleText");
		// The title keeps the key its TextTranslator already holds, and the same key is applied
		// again further down.
		String descTranslatorKey = titleText.transform.GetComponent<TextTranslator>().Key;

		LeaderData leaderData = LeaderDataRepository.Find(targetLeaderName);
		CardData cardData = CardDataRepository.GetCardData(targetLeaderName);

		touchToProceedText = (Text)gameObject.FindChildByName(typeof(Text), "TouchToProceedText");
		touchToProceedText.gameObject.SetActive(false);

		nameText.SetTextTranslator(cardData.currentAliasKey);
		titleText.enabled = false;
		descText.enabled = false;

		// If the description key has no localized entry, the description is blanked instead of
		// showing a raw key.
		if (LocalizationDataRepository.Contains(leaderData.DescKey))
		{
			List<String> parameter = LeaderDataRepository.GetLeaderTriggerValue(targetLeaderName);
			descText.SetTextTranslator(leaderData.DescKey, parameter.ToArray());

			if (!TriggerDataRepository.IsImplemented(leaderName))
			{
				descText.text += " (미구현)";
			}
		}
		else
		{
			FontManager.CheckDefaultFont(descText).text = "";
			descText.SetTextTranslator(String.Empty);
		}

		titleText.SetTextTranslator(descTranslatorKey);

		titleText.enabled = true;
		descText.enabled = true;
		// Pooling happens now so the effects are ready when StartPresentation spawns them.
		PrepareEffects();
	}

	public void StartPresentation()
	{
		// From here SafeEnd reports through IsPlaying rather than the setup branch.
		isSetup = false;
		IsPlaying = true;
		gameObject.SetActive(true);
		directorHelper.Play();
		AddEffects();
	}

	public void SetCamera(Boolean isOn)
	{
		cam.gameObject.SetActive(isOn);
		gameObject.SetActive(isOn);
	}

	void Init()
	{
		cam = gameObject.GetComponentInChildren<Camera>();
		var playableDirectorHelper = gameObject.GetComponentInChildren<PlayableDirectorHelper>();
		directorHelper = playableDirectorHelper.GetOrAddComponent<PlayableDirectorHelper>();
		inputGo = (Button)gameObject.FindChild(typeof(Button), "Input");
		infoRoot = gameObject.FindChild("InfoGroup");
		infoOverlay = gameObject.FindChild("BgMultiply");
		leaderImageGo = gameObject.FindChild("LeaderImage");
		leaderAnchorGo = gameObject.FindChild("LeaderAnchor");
		leaderRearEffectLayer = gameObject.FindChild("RearEffectLayer");
		leaderSelectButton = (Button)gameObject.FindChildByName(typeof(Button), "LeaderSelectButton");
		// The button disables itself to block repeat taps, then submits the current deck with its
		// cards unchanged and this leader set. On success a dialogue shows the deck name and the
		// leader's name. On failure the button is re-enabled.
		leaderSelectButton.onClick.AddListener(() =>
		{
			leaderSelectButton.interactable = false;
			DeckModule deckModule = GameSystem.FindModule<DeckModule>();
			deckModule.SubmitDeckList(DeckType.Default, deckModule.CurrentDeckIndex,
				deckModule.CurrentDeckInfo.Cards.Select(cardInfo => cardInfo.CardName).ToList(),
				EnumImpl<LeaderName>.FromRawValue(targetLeaderName), () =>
				{
					new ModalModule.OpenDialogueMessage
					{
						Description = String.Format(
							LocalizationDataRepository.TranslateText("Text/ChangeLeader"),
							deckModule.CurrentDeckInfo.GetDisplayName(),
							LocalizationDataRepository.TranslateText(CardDataRepository
								.GetCardData(targetLeaderName).currentAliasKey)),
						ConfirmText =
							LocalizationDataRepository.TranslateText("Text/Button/Confirm")
					}.Dispatch();
				}, () =>
				{
					Debug.Log("Submit has been failed");
					leaderSelectButton.interactable = true;
				});
			// Runs at once without waiting for the submit callbacks, so the dialogue or the
			// re-enable happens after the screen is hidden.
			EndPresentation();
		});
		// The timeline decides when tap-to-end becomes possible, and its float argument is
		// ignored.
		directorHelper.ActionPool.Add("Clickable", (x) => { inputGo.SetActive(true); });
		directorHelper.ActionPool.Add("InfoAppear", InfoAppear);
		inputGo.onClick.AddListener(EndPresentation);

		// Store default anchor position
		RectTransform leaderAnchorRect = leaderAnchorGo.GetComponent<RectTransform>();
		// Captured once here, and Reset moves the anchor back to this value before each run.
		anchorDefaultY = leaderAnchorRect.anchoredPosition.y;

		// The object stays hidden until StartPresentation activates it.
		gameObject.SetActive(false);
	}

	void Reset()
	{
		directorHelper.Reset();
		inputGo.SetActive(false);
		leaderSelectButton.interactable = true;

		// Reset anchored position
		RectTransform leaderAnchorRect = leaderAnchorGo.GetComponent<RectTransform>();
		leaderAnchorRect.anchoredPosition = leaderAnchorRect.anchoredPosition.OverrideY(anchorDefaultY);
		foreach (GameObject go in tempEffects)
		{
			Component.Destroy(go);
		}

		tempEffects.Clear();
	}

	void EndPresentation()
	{
		gameObject.SetActive(false);
		SafeEnd(true);
	}

	void SafeEnd(Boolean success)
	{
		// An unfinished setup that is torn down reports Interrupted and returns before the tween
		// cleanup. A successful end during setup falls through.
		if (isSetup)
		{
			if (!success) // 중단 시도
			{
				new LeaderGetPresentationHelper.PresentationInterrupted().Dispatch();
				return;
			}
		}

		// Clearing IsPlaying first means a later call, such as OnDestroy after EndPresentation,
		// dispatches nothing more.
		if (IsPlaying)
		{
			IsPlaying = false;

			if (success)
			{
				new LeaderGetPresentationHelper.PresentationCompleted().Dispatch();
			}
			else
			{
				new LeaderGetPresentationHelper.PresentationInterrupted().Dispatch();
			}
		}

		// Killing the timeout keeps it from calling EndPresentation again after the presentation
		// has ended.
		if (endCountDown != null)
		{
			if (endCountDown.IsPlaying()) endCountDown.Kill();
			endCountDown = null;
		}

		if (proceedTextTween != null)
		{
			// The prompt tween loops without end, so it keeps running until it is killed here.
			if (proceedTextTween.IsPlaying()) proceedTextTween.Kill();
			proceedTextTween = null;
		}
	}

	/// <summary>연출 마지막에 말풍선 인포 이미지와 선택 버튼이 나타나는 효과.</summary>
	void InfoAppear(float duration)
	{
		if (infoRoot == null) return;

		infoRoot.SetActive(true);
		CanvasGroup cg = infoRoot.GetComponent<CanvasGroup>();
		// Each of the three groups starts fully transparent and fades to opaque over the duration
		// the timeline passes in.
		cg.alpha = 0;
		cg.DOFade(1, duration);

		infoOverlay.SetActive(true);
		CanvasGroup cgOverlay = infoOverlay.GetComponent<CanvasGroup>();
		cgOverlay.alpha = 0;
		cgOverlay.DOFade(1, duration);

		leaderSelectButton.SetActive(true);
		CanvasGroup cgButton = leaderSelectButton.GetOrAddComponent<CanvasGroup>();
		cgButton.alpha = 0;
		cgButton.DOFade(1, duration);

		MVStateModule activeState = GameSystem.FindModule<MVStateModule>();
		// 전투 상태이면 Select 버튼 비활성화
		if (activeState != null)
		{
			// The button is shown with the others but hidden again while the game is in the Duel
			// state.
			if (activeState.CurrentState == MVStateModule.State.Duel)
			{
				leaderSelectButton.SetActive(false);
			}
		}

		// 하드 타임아웃
		endCountDown = DOVirtualEx.DelayedCallFix(20, () => { EndPresentation(); }, false);
		// The 20-second call stored above ends the presentation even without a tap. After that the
		// blinking prompt starts.
		PlayProceedText();
	}

	/// <summary>비율에 따른 화면 재조정. 이미지가 충분히 넓어서 해상도가 ‘증가’하는 방향으로는 조정하지 않는다.</summary>
	void AdjustScreenRatio()
	{
		// Height divided by width. For example, 1080×2160 gives 2.0.
		float aspectRatio = (float)ResolutionModule.DeviceHeight / (float)ResolutionModule.DeviceWidth;
		if (aspectRatio > 1.8f)
		{
			// At ratio 2.0 this gives 570 × (2.0 − 1.78) = 125.4 units upward. Screens at 1.8 or
			// below are left alone.
			float adjustAmount = 570 * (aspectRatio - 1.78f);
			RectTransform leaderAnchorRect = leaderAnchorGo.GetComponent<RectTransform>();
			// The unshifted Y becomes the default, so Reset later restores the position before the
			// shift.
			anchorDefaultY = leaderAnchorRect.anchoredPosition.y;
			leaderAnchorRect.anchoredPosition =
				leaderAnchorRect.anchoredPosition.OverrideY(anchorDefaultY + adjustAmount);
		}
	}

	void PrepareEffects()
	{
		CardPresentationData presentationData = CardDataRepository.GetCardPresentationData(targetLeaderName);
		if (presentationData == null) return;
		LeaderPresentationData data = presentationData.LeaderPresentationData;
		if (data == null) return;

		// The keys are LeaderGetEffect0 to LeaderGetEffect2. Missing keys are skipped and each
		// present prefab gets one pooled instance.
		for (int i = 0; i < 3; i++) // 프리팹 연출용 예약 생성
		{
			String keyword = "LeaderGetEffect" + i;
			if (data.EffectPrefab.ContainsKey(keyword))
			{
				EffectPrefabPool.PreparePool(data.EffectPrefab[keyword].Prefab, 1);
			}
		}
	}

#pragma warning disable 0419

	void AddEffects()
	{
		CardPresentationData presentationData = CardDataRepository.GetCardPresentationData(targetLeaderName);
		if (presentationData == null) return;
		LeaderPresentationData effectData = presentationData.LeaderPresentationData;
		if (effectData == null) return;

		// 캐릭터 이미지 크기 변경 시도
		float leaderScale = effectData.TryGetEffectTiming("BattleLineLeaderScale", 1f);
		leaderImageGo.GetComponent<RectTransform>().localScale = Vector3.one * leaderScale;

		for (int i = 0; i < 3; i++) // 프리팹 연출
		{
			String keyword = "LeaderGetEffect" + i;
			// A delayed call is scheduled for every keyword, with a default delay of 0. Whether
			// the prefab exists is checked only when the call fires.
			DOVirtualEx.DelayedCallFix(effectData.TryGetEffectTiming(keyword, 0f), () =>
			{
				if (effectData.EffectPrefab.ContainsKey(keyword))
				{
					TriggerPrefab data = effectData.EffectPrefab[keyword];
					// If EffectLocation matches none of the cases below, the effect is placed on
					// the leader image.
					Transform effectLayer = leaderImageGo.transform;

					switch (data.EffectLocation)
					{
						case EffectPosition.BattlelineLeaderImage:
							effectLayer = leaderImageGo.transform;
							break;
						case EffectPosition.BattlelineLeaderAnchor:
							effectLayer = leaderAnchorGo.transform;
							break;
						case EffectPosition.BattlelineLeaderRearEffect:
							effectLayer = leaderRearEffectLayer.transform;
							break;
					}

					// Effect types other than these two spawn nothing.
					switch (data.EffectType)
					{
						case EffectType.ParticleSystem:
							GameObject psEffect = EffectTool.PlayOnce(data.Prefab, effectLayer);
							LinkCharacterSprite(psEffect.gameObject);
							// Tracked so that Reset destroys it at the next Setup.
							tempEffects.Add(psEffect);
							break;
						case EffectType.Timeline:
							GameObject timelineEffect = DirectorTool.PlayOnce(data.Prefab, effectLayer).gameObject;
							LinkCharacterSprite(timelineEffect.gameObject);
							tempEffects.Add(timelineEffect);
							break;
					}
				}
			}, false);
		}
	}

	void PlayProceedText()
	{
		touchToProceedText.gameObject.SetActive(true);
		// Fades to full over 0.8 s and yoyos forever until SafeEnd kills it.
		proceedTextTween = touchToProceedText.DOFade(1, 0.8f).SetLoops(-1, LoopType.Yoyo);
	}

	void LinkCharacterSprite(GameObject go)
	{
		// Only effects carrying a MainTextureTargetContainer take on the leader's sprite, and
		// others are left unchanged.
		MainTextureTargetContainer textureTarget = go.GetComponent<MainTextureTargetContainer>();
		if (textureTarget == null) return;
		textureTarget.Apply(leaderSprite);
	}
}
