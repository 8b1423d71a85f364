/*
 * Plays a card level-up presentation: a character image runs on a timeline, then a detail card
 * shows HP and attack rising from the old level to the new one. Initialize spawns the detail card
 * and the upgrade overlay once, at registration. StartLevelUpPresentation, or the LevelUpCardGet
 * message, resets the timeline, loads the character sprites, runs SetCardChore to compute the
 * before and after stats and snapshot the card back, and then plays the timeline. Handlers bound
 * to timeline event names then swap to the card, spin the numbers, relay the card at the new
 * level, tween material floats and finish. The stat fields, currentCard and nextLevel are shared
 * between the start path and these handlers, so a start call must come first.
 */
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Presentation;
using ClientMV.UI;
using EvtaRel.Data;
using EvtaRel.Duel;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using System;
using System.Collections;
using UiParticles;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Sequence = DG.Tweening.Sequence;

namespace ClientMV.CardLevelUpScene
{
	using static ClientMV.Data.DB;
	public class ActionLevelUpModule : Module
	{
		[SceneObject("ActionLevelUpRoot/CardLevelUp")]
		private Canvas root;

		[SceneObject("ActionLevelUpRoot/Overlay/Overlay")]
		private Image overlayImage;

		[SceneObject("ActionLevelUpRoot/CardLevelUp/CardLevelUp_TimeLine")]
		private PlayableDirectorHelper mainTimeline;

		[SceneObject("ActionLevelUpRoot/CardLevelUp/CharacterAnimRoot/CardCharacter")]
		private RectTransform characterRoot;

		[SceneObject("ActionLevelUpRoot/CardLevelUp/CharacterAnimRoot/CardCharacter/Character")]
		private Image characterSprite;

		[SceneObject("ActionLevelUpRoot/CardLevelUp/CharacterAnimRoot/CardCharacter/CardCharacter_Mask")]
		private Image characterMask;

		[SceneObject("ActionLevelUpRoot/CardLevelUp/CardBack/Fx_CardCreate")]
		private GameObject background;

		[SceneObject("ActionLevelUpRoot/Canvas")]
		private Canvas topCanvas;

		/// <summary>
		/// Detail card instance spawned under topCanvas in Initialize and reused by every
		/// presentation.
		/// </summary>
		private GameObject detailCard;

		private GameObject upgradeTop;

		private GameObject originalLifeText;

		private GameObject originalPowerText;

		/// <summary>
		/// Temporary render texture holding a snapshot of the card's back group; the previous one
		/// is released before a new one is taken.
		/// </summary>
		private RenderTexture backgroundRT;

		private Transform backgroundRoot;

		private Sequence characterSeq;

		/// <summary>
		/// Invoked after the closing fade, only on the StartLevelUpPresentation path and only when
		/// it is set.
		/// </summary>
		public Action OnLevelUpComplete;

		/// <summary>
		/// Stats at the before and after levels, written by SetCardChore and read by AnimateNumber
		/// and EnlargeTop.
		/// </summary>
		private int fromHealth, toHealth, fromAttack, toAttack;

		private CardData currentCard;

		private int nextLevel;

		private const string DETAIL_CARD_PATH = "Prefabs/UI/Card/CARD_Detail";

		/// <summary>
		/// True when the run was started by the LevelUpCardGet message; OnComplete then returns
		/// early, so it neither pauses the timeline nor fades nor calls back.
		/// </summary>
		private bool isDebugging;

		public override void OnRegistered()
		{
			Initialize();
			// Pausing keeps the timeline idle until a presentation calls Play.
			mainTimeline.Pause();
		}

		public void StartLevelUpPresentation(string name, int beforeLevel, int afterLevel)
		{
			isDebugging = false;
			root.transform.root.SetActive(true);
			ResetTimeline();
			SetCharacter(name, beforeLevel);
			// SetCardChore yields once, so the card texts and background snapshot are filled on a
			// later update, after Play below.
			Chore.Execute(SetCardChore, name, beforeLevel, afterLevel);
			upgradeTop.SetActive(false);
			mainTimeline.Play();

			overlayImage.SetActive(true);
			// Overlay starts fully black and fades to transparent over 2 seconds, then hides
			// itself.
			overlayImage.color = new Color(0f, 0f, 0f, 1f);

			overlayImage.DOFade(0f, 2f).OnComplete(() =>
			{
				overlayImage.SetActive(false);
			});

			// Read later by DoNumberSpinAnimation and SwithCardLevel.
			currentCard = CardDataRepository.GetCardData(name);
			nextLevel = afterLevel;
		}

		private void Initialize()
		{
			string upgradeTopPrefab = "Prefabs/UI/UpgradeTop";
			detailCard = EffectPrefabPool.Spawn(DETAIL_CARD_PATH, topCanvas.transform);
			detailCard.transform.SetSiblingIndex(1);
			detailCard.transform.name = "CARD_Detail";
			detailCard.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
			// Card sits at the canvas centre, scaled 1.47 in x and y.
			detailCard.transform.localScale = new Vector3(1.47f, 1.47f, 1f);
			// UpgradeTop is parented to the detail card and moved to last sibling so it draws
			// above it, 200 units above centre.
			upgradeTop = EffectPrefabPool.Spawn(upgradeTopPrefab, detailCard.transform);
			upgradeTop.transform.SetAsLastSibling();
			upgradeTop.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 200f);
			// Keeps the card's own power and life texts; SetCardChore writes the before-level
			// values into them and AnimateNumber animates them.
			originalPowerText = detailCard.FindChild<Transform>("Groups/InfoGroup/PowerText").gameObject;
			originalLifeText = detailCard.FindChild<Transform>("Groups/InfoGroup/LifeText").gameObject;

			// Kept hidden until SetCardChore or SwitchCards enables it.
			topCanvas.SetActive(false);
		}

		/// <summary>
		/// Message that starts the presentation through OnCardLevelUpStart instead of
		/// StartLevelUpPresentation.
		/// </summary>
		public class LevelUpCardGet : MessageBase
		{
			public string CardName;
			public int FromLevel;
			public int ToLevel;
		}

		[Handler]
		private void OnCardLevelUpStart(LevelUpCardGet msg)
		{
			// Unlike StartLevelUpPresentation, this path hides the overlay at once and sets
			// isDebugging, so completion does nothing.
			isDebugging = true;
			ResetTimeline();
			SetCharacter(msg.CardName, msg.FromLevel);
			Chore.Execute(SetCardChore, msg.CardName, msg.FromLevel, msg.ToLevel);
			upgradeTop.SetActive(false);
			overlayImage.SetActive(false);
			mainTimeline.Play();

			currentCard = CardDataRepository.GetCardData(msg.CardName);
			nextLevel = msg.ToLevel;
		}

		[Handler(nameof(PlayCharacterAnimation))]
		private void PlayCharacterAnimation(OnGraphStartMessage msg)
		{
		}

		[Handler("ShowUpgradeCard")]
		private void HaveToBind(OnGraphStartMessage msg)
		{
			SwitchCards();
		}

		[Handler(nameof(DoNumberSpinAnimation))]
		private void DoNumberSpinAnimation(OnGraphStartMessage msg)
		{
			// Event cards skip the number spin; currentCard must already be set by a start call.
			if (currentCard.cardType == CardType.EventCard)
				return;
			AnimateNumber();
		}

		[Handler(nameof(DoEnlargeAnimation))]
		private void DoEnlargeAnimation(OnGraphStartMessage msg)
		{
		}

		[Handler("OnCardLevelUpComplete")]
		private void OnComplete(OnGraphStartMessage msg)
		{
			if (isDebugging == true)
				return;

			mainTimeline.Pause();

			if (OnLevelUpComplete != null)
			{
				// Overlay fades from transparent to black over 0.5 seconds, and the callback runs
				// once the screen is covered.
				overlayImage.color = new Color(0f, 0f, 0f, 0f);
				overlayImage.SetActive(true);

				overlayImage.DOFade(1f, 0.5f).OnComplete(() =>
				{
					OnLevelUpComplete();
				});
			}
		}

		[Handler("SwitchCardLevel")]
		private void SwithCardLevel(OnGraphStartMessage msg)
		{
			CardViewLayout cardView = detailCard.GetComponent<CardViewLayout>();
			// Lays the card out again at nextLevel, replacing the before-level values set in
			// SetCardChore.
			cardView.Set(currentCard, nextLevel);
		}

		private void SetCharacter(string name, int level)
		{
			characterSprite.sprite = AssetBundleManager.LoadCardAsset<Sprite>(name, "character");
			characterMask.sprite = AssetBundleManager.LoadCardAsset<Sprite>(name, "character");
		}

		private IEnumerator SetCardChore(string name, int fromLevel, int toLevel)
		{
			CardViewLayout cardView = detailCard.GetComponent<CardViewLayout>();
			CardData cardData = CardDataRepository.GetCardData(name);

			// HP and attack for both levels come from the card's base stats, the enhance table and
			// its rarity.
			this.fromHealth = DuelCalculator.GetCharacterHpByLevel(cardData.hp, CardLevelEnhanceDataRepository.EnhanceTable, fromLevel, cardData.rarity);
			this.fromAttack = DuelCalculator.GetCharacterAttackByLevel(cardData.atk, CardLevelEnhanceDataRepository.EnhanceTable, fromLevel, cardData.rarity);
			this.toHealth = DuelCalculator.GetCharacterHpByLevel(cardData.hp, CardLevelEnhanceDataRepository.EnhanceTable, toLevel, cardData.rarity);
			this.toAttack = DuelCalculator.GetCharacterAttackByLevel(cardData.atk, CardLevelEnhanceDataRepository.EnhanceTable, toLevel, cardData.rarity);
			
			// topCanvas is on only while the card is set up and captured; the chore turns it off
			// again at the end.
			topCanvas.SetActive(true);
			cardView.Set(cardData, fromLevel);

			// Waits for one update before overwriting the texts, so these writes land after
			// cardView.Set.
			yield return WaitFor.Update();

			// Shows the before-level values, which AnimateNumber later spins toward the
			// after-level ones.
			originalLifeText.GetComponent<Text>().CheckDefaultFont().text = this.fromHealth.ToString();
			originalPowerText.GetComponent<Text>().CheckDefaultFont().text = this.fromAttack.ToString();
			
			GameObject borderLight = detailCard.FindChildByName("BorderLight");
			GameObject bottomCover = detailCard.FindChildByName("BottomCover");
			// Border light and bottom cover stay off during the capture, so they are absent from
			// the snapshot, and are turned back on afterwards.
			borderLight.SetActive(false);
			bottomCover.SetActive(false);
			backgroundRoot = detailCard.FindChildByName<Transform>("BackGroup");
			// Releasing first means the module holds at most one temporary texture across runs.
			if (backgroundRT != null)
				RenderTexture.ReleaseTemporary(backgroundRT);
			// A 500x800 snapshot of the back group becomes the particle background's main texture,
			// so the effect shows the card's own back.
			backgroundRT = RenderTexture.GetTemporary(500, 800);
			GraphicRenderTextureHelper.RenderGraphicNow(backgroundRT, (RectTransform)backgroundRoot);
			UiParticles.UiParticles backgroundRenderer = background.GetComponent<UiParticles.UiParticles>();
			backgroundRenderer.material.mainTexture = backgroundRT;

			borderLight.SetActive(true);
			bottomCover.SetActive(true);
			topCanvas.SetActive(false);
		}

		private void SwitchCards()
		{
			// Hides the character and background groups and shows the detail card canvas in their
			// place.
			characterSprite.transform.parent.gameObject.SetActive(false);
			background.transform.parent.SetActive(false);

			if (characterSeq != null && characterSeq.IsPlaying())
				characterSeq.Kill();
			
			topCanvas.SetActive(true);
		}

		private void ResetTimeline()
		{
			// Undoes a previous run: shows the character and background, moves the character back
			// to the origin and restores upgrade text alpha to 1, since EnlargeTop fades it to
			// 0.1.
			mainTimeline.Reset();
			characterSprite.transform.parent.gameObject.SetActive(true);
			background.transform.parent.SetActive(true);
			characterRoot.anchoredPosition3D = Vector3.zero;

			GameObject power = upgradeTop.FindChild("PowerText");
			GameObject Life = upgradeTop.FindChild("LifeText");
			Text[] powerTexts = power.GetComponentsInChildren<Text>();
			Text[] lifeTexts = Life.GetComponentsInChildren<Text>();
			for (int i = 0; i < powerTexts.Length; ++i)
			{
				Color powerColor = powerTexts[i].color;
				Color lifeColor = lifeTexts[i].color;

				powerColor.a = 1f;
				lifeColor.a = 1f;

				powerTexts[i].color = powerColor;
				lifeTexts[i].color = lifeColor;
			}
		}

		private void AnimateNumber()
		{
			// Adds the animation component on first use and reuses it on later runs.
			VerticalTextAnimation lifeAni = originalLifeText.GetOrAddComponent<VerticalTextAnimation>();
			VerticalTextAnimation powerAni = originalPowerText.GetOrAddComponent<VerticalTextAnimation>();
			lifeAni.OnAnimationStart(fromHealth, toHealth);
			powerAni.OnAnimationStart(fromAttack, toAttack);
		}

		private void EnlargeTop()
		{
			upgradeTop.SetActive(true);

			GameObject power = upgradeTop.FindChild("PowerText");
			GameObject Life = upgradeTop.FindChild("LifeText");
			// Shows the gain, e.g. attack 120 to 150 gives "+30".
			power.FindChild("Number").GetComponent<Text>().CheckDefaultFont().text = "+" + (toAttack - fromAttack);
			Life.FindChild("Number").GetComponent<Text>().CheckDefaultFont().text = "+" + (toHealth - fromHealth);
			// Clones of each label scale to 1.4 while fading to 0.1 over 0.5 seconds, then are
			// destroyed; after 1 second the originals fade for 0.5 seconds, and 0.6 seconds later
			// the top hides.
			GameObject enlargedPower = Instantiate(power, upgradeTop.transform);
			GameObject enlargedLife = Instantiate(Life, upgradeTop.transform);
			Text[] lifeTexts = enlargedLife.GetComponentsInChildren<Text>();
			Text[] powerTexts = enlargedPower.GetComponentsInChildren<Text>();
			for (int i = 0; i < lifeTexts.Length; ++i)
			{
				lifeTexts[i].DOFade(0.1f, 0.5f);
				powerTexts[i].DOFade(0.1f, 0.5f);
			}
			Text[] originalPowerTexts = power.GetComponentsInChildren<Text>();
			Text[] originalLifeTexts = Life.GetComponentsInChildren<Text>();

			enlargedLife.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.5f);
			enlargedPower.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.5f).OnComplete(() =>
			{
				Destroy(enlargedPower);
				Destroy(enlargedLife);
				Sequence seq = DOTween.Sequence();
				DOTweenEx.AppendIntervalFix(seq, 1f);
				DOTweenEx.AppendCallbackFix(seq, () =>
				{
					for (int i = 0; i < originalPowerTexts.Length; ++i)
					{
						originalPowerTexts[i].DOFade(0.1f, 0.5f);
						originalLifeTexts[i].DOFade(0.1f, 0.5f);
					}
				});
				DOTweenEx.AppendIntervalFix(seq, 0.6f);
				DOTweenEx.AppendCallbackFix(seq, () =>
				  {
					  upgradeTop.SetActive(false);
				  });
				seq.Play();
			});
		}

		[Handler("ControlMaterial_Upgrade")]
		private void ControlMaterial(OnGraphStartMessage msg)
		{
			// The Property, Name, Start and End keys come from the timeline message's dictionary.
			string propertyName = msg.Dictionary["Property"];
			if (string.IsNullOrEmpty(propertyName))
			{
				Debug.LogError("Property값을 찾을 수 없습니다.");
				return;
			}

			ChangeMaterialValue(msg.Dictionary, msg.Duration, propertyName);
		}

		private void ChangeMaterialValue(SerializableDictionary dictionary, float duration, string propertyName)
		{
			var objName = dictionary["Name"];
			var start = dictionary.Get<float>("Start");
			var end = dictionary.Get<float>("End");

			// Searches the whole hierarchy under root for a graphic with that name.
			var findObj = root.transform.FindChildByName<MaskableGraphic>(objName);

			if (findObj == null)
			{
				Debug.LogError(objName + " 을 찾을 수 없습니다.");
				return;
			}

			var tween = MakeToTween(start, end, duration, (value) =>
			{
				findObj.material.SetFloat(propertyName, value);
			});

			tween.OnComplete(() =>
			{
				// If the graphic is inactive when the tween ends, its rendering material is set
				// back to the start value.
				if (!findObj.IsActive())
				{
					findObj.materialForRendering.SetFloat(propertyName, start);
				}
			});

			// The tween is handed to Holder rather than kept in a field here.
			Holder.Add(tween);
		}

		private Tween MakeToTween(float start, float end, float duration, Action<float> action)
		{
			// The tween drives a captured local; each step stores x and passes it to action, e.g.
			// start 0, end 1 over 0.5 seconds feeds rising values from 0 to 1.
			float value = start;
			var tween = DOTween.To(() => value, x =>
			{
				value = x;
				action(value);
			}, end, duration);
			return tween;
		}
	}
}
