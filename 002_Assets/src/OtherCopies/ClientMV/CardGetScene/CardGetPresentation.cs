/*
 * Plays the card-acquisition presentation: a timeline that reveals a card's character art and its
 * detail card, with steps triggered by handlers named in the timeline. Awake registers with
 * GameSystem and builds a hidden detail card. Setup must run before StartPresentation. It loads
 * the art, adds timeline actions and mutes either the Standard or the Legendary track group.
 * StartPresentation activates the object, prepares the card and plays. OffCardGet fades to black,
 * dispatches Close and completion, and destroys the object. Destruction in any other state reports
 * an interruption.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.CardGetScene
{
	using Data.DB;
	using AssetBundle;
	using UI.MVUIMessage;
	using Presentation;
	using Sound;
	using DuelScene.GyroscopeDetailCard;
	using DG.Tweening;
	using EvtaRel;
	using EvtaRel.Data;
	using Melvezo;
	using IxmeZa;

	public partial class CardGetPresentation : MonoBehaviour
	{
		/// <summary>
		/// Set by StartPresentation and cleared only by SafeEnd, so completion or interruption is
		/// dispatched once per play.
		/// </summary>
		public bool IsPlaying { get; private set; }
		/// <summary>
		/// Temporary texture holding a rendered event card, released when the object is destroyed.
		/// </summary>
		private RenderTexture eventCardTexture;

		private void Awake()
		{
			GameSystem.RegisterObject(this);
			Init();
		}

		private void OnDestroy()
		{
			GameSystem.UnregisterObject(this);
			// After a normal end, both flags are already cleared, so this call dispatches nothing.
			SafeEnd(false);
			if (eventCardTexture != null)
				RenderTexture.ReleaseTemporary(eventCardTexture);
		}

		public void StartPresentation()
		{
			// Clearing isSetup here means that after the start, only the IsPlaying branch of
			// SafeEnd can report an interruption.
			isSetup = false;
			Reset();
			Chore.Execute(SetCardChore, cardName);
			mainTimeline.Play();
			IsPlaying = true;
		}

		public void Setup(string cardName)
		{
			isSetup = true;
			this.cardName = cardName;
			SetCharacter(cardName);

			// Actions are stored by key, so calling Setup again replaces them instead of adding
			// duplicates.
			this.mainTimeline.ActionPool["DisableInputBlock"] = (float duration) =>
			{
				if (inputBlock != null)
					inputBlock.SetActive(false);
			};

			this.mainTimeline.ActionPool["PauseTimeline"] = (float duration) =>
			{
				if (this.mainTimeline.IsPlaying)
					this.mainTimeline.Pause();
			};

			// Legendary cards mute the Standard group, and every other rarity mutes the Legendary
			// group.
			bool isLegendaryCard = CardDataRepository.GetCardData(cardName).rarity == CardRarity.Legendary;
			mainTimeline.SetTrackGroupMute("Standard", isLegendaryCard);
			mainTimeline.SetTrackGroupMute("Legendary", !isLegendaryCard);
		}

		private void Init()
		{
			var parent = gameObject.FindChildByName<Transform>("DetailCardAnchor");
			var cardPrefab = BundleResources.Load<GameObject>("Prefabs/UI/Card/CARD_Detail");

			// Any existing card is hidden and destroyed before the new instance takes its place.
			if (card != null)
			{
				card.SetActive(false);
				Destroy(card);
			}

			card = Instantiate(cardPrefab, parent.transform);
			card.transform.localPosition = Vector3.zero;
			card.SetLayer("No PostEffect Layer", true);
			card.transform.SetAsFirstSibling();

			inputBlock.SetActive(true);
			transition.gameObject.SetActive(false);
			// The object stays inactive until Reset activates it in StartPresentation.
			gameObject.SetActive(false);
		}

		private void Reset()
		{
			gameObject.SetActive(true);
			mainTimeline.Reset();
		}

		private void EndPresentation()
		{
			new Close().Dispatch();
			gameObject.SetActive(false);
			SafeEnd(true);
			Destroy(gameObject);
		}

		private void SafeEnd(bool success)
		{
			// Destroyed after Setup but before starting: one interruption is reported. Destroyed
			// mid-play: the IsPlaying branch reports it instead.
			if (isSetup && success == false)
			{
				isSetup = false;
				new CardGetPresentationHelper.PresentationInterrupted().Dispatch();
			}
			if (IsPlaying)
			{
				IsPlaying = false;

				if (success)
					new CardGetPresentationHelper.PresentationCompleted().Dispatch();
				else
					new CardGetPresentationHelper.PresentationInterrupted().Dispatch();
			}
		}

		[Handler("OffCardGet")]
		private void OffCardGet(AssistUp msg)
		{
			Sound.SoundModule.ReturnToMenuPlaylist(true);
			this.transition.gameObject.SetActive(true);
			this.transition.color = new Color(0, 0, 0, 0);
			// Fades to opaque black over 0.5 s, and the presentation ends only once the fade is
			// complete.
			this.transition.DOColor(new Color(0, 0, 0, 1f), 0.5f)
				.OnComplete(() =>
				{
					this.EndPresentation();
				});
		}

		[Handler("ShowDetailCard")]
		private void HaveToBind(OnGraphStartMessage msg)
		{
			card.SetActive(true);
			this.characterImage.SetActive(false);
			new Open(card)
				.Dispatch();
			VibrationModule.VibrateDevice(MoreMountains.NiceVibrations.HapticTypes.HeavyImpact,
				VibrationModule.VibrationConfig.Etc);
		}

		[Handler("FxPro")]
		private void ChangeFxProProperty(OnGraphStartMessage msg)
		{
			var dic = msg.Dictionary;
			var duration = msg.Duration;

			var objectName = dic["Name"];
			var start = dic.Get<float>("Start");
			var end = dic.Get<float>("End");
			var propertyName = dic["Property"];
			// Spaces are removed so that a property name typed with spaces can still match a field
			// name.
			propertyName = propertyName.Replace(" ", ""); // spacebar

			var fxPro = GetFxPro(objectName);
			var type = fxPro.BloomParams.GetType();
			// The field is found by name on the bloom parameters, and each tween step writes the
			// float into it.
			var field = type.GetField(propertyName);

			MakeToTween(start, end, duration, value => field.SetValue(fxPro.BloomParams, value));
		}

		[Handler("ControlMaterial")]
		private void ControlMaterial(OnGraphStartMessage msg)
		{
			var propertyName = msg.Dictionary["Property"];
			if (propertyName.IsNullOrEmpty())
			{
				Debug.LogError("Property값을 찾을 수 없습니다.");
				return;
			}

			ChangeMaterialValue(msg.Dictionary, msg.Duration, propertyName);
		}

		private void SetCharacter(string cardName)
		{
			var card = CardDataRepository.FindCardViewData(cardName, CardViewType.Detail);
			this.characterOffset = new Vector2(card.CharacterOffsetX, card.CharacterOffsetY);
			this.characterScale = new Vector2(card.CharacterScaleX, card.CharacterScaleY);

			this.characterSprite = AssetBundleManager.LoadCardAsset<Sprite>(cardName, "character");

			Vector2? overrideWidthHeight = null;
			if (CardDataRepository.GetCardData(cardName).cardType == CardType.EventCard)
			{
				// Event cards get a fixed size instead of the height-based resize.
				overrideWidthHeight = new Vector2(738, 1024);
			}

			SetSprite(this.characterImage, null, overrideWidthHeight);
			// A single copy of the first mask's material is shared by all three masks, so a change
			// to it shows on all three while the source material stays untouched.
			var material = new Material(this.characterMask1.material);
			SetSprite(this.characterMask1, material, overrideWidthHeight);
			SetSprite(this.characterMask2, material, overrideWidthHeight);
			SetSprite(this.characterMask3, material, overrideWidthHeight);
		}

		private void SetSprite(Image image, Material material, Vector2? overrideWidthHeight = null)
		{
			image.sprite = this.characterSprite;
			if (!overrideWidthHeight.HasValue)
			{
				image.ResizeImageWithHeight(Data.MagicNumbers.CARDIMAGE_HEIGHT);
			}
			else
			{
				// Collapsing the anchors makes sizeDelta the image's actual size.
				image.rectTransform.anchorMax = image.rectTransform.anchorMin;
				image.rectTransform.sizeDelta = overrideWidthHeight.Value;
				image.SetAllDirty();
			}
			image.rectTransform.localPosition = this.characterOffset;
			image.rectTransform.localScale = this.characterScale;

			if (material != null)
				image.material = material;
		}

		private IEnumerator SetCardChore(string cardName)
		{
			this.card.SetActive(true);
			var cardView = this.card.GetComponent<CardView>();
			var cardData = CardDataRepository.GetCardData(cardName);

			cardView.Set(cardData, 1, 0, false);
			this.transition.gameObject.SetActive(true);
			
			// Waits one update after filling the card view before capturing it.
			yield return WaitFor.Update();

			switch (cardData.cardType)
			{
				case CardType.EventCard:
					// An event card is rendered into a texture and shown as the character image's
					// material texture, with the sprite removed.
					var temp = RenderTexture.GetTemporary(520, 720, 0, RenderTextureFormat.ARGB32);
					GraphicRenderTextureHelper.RenderGraphicNow(temp, (RectTransform)this.card.transform, Color.clear);
					this.characterImage.sprite = null;
					Material mat = this.characterImage.material;
					mat.mainTexture = temp;
					eventCardTexture = temp;
					break;
				case CardType.MeleeCharacterCard:
					break;
				case CardType.RangeCharacterCard:
					break;
				case CardType.LeaderCard:
					break;
			}

			// The card is hidden again until the ShowDetailCard handler activates it.
			this.card.SetActive(false);
			this.transition.gameObject.SetActive(false);
		}

		private Tween MakeToTween(float start, float end, float duration, Action<float> action)
		{
			float value = start;

			// Tweens a captured local from start to end and passes each step to the action.
			return DOTween.To(() => value, t =>
			{
				value = t;
				action(value);
			}, end, duration);
		}

		private FxPro GetFxPro(string objectName)
		{
			// The object is searched for again only when the requested name differs from the
			// cached one.
			if (fxProCamera == null || fxProCamera.name != objectName)
			{
				this.fxProCamera = GameObject.Find(objectName);
				if (fxProCamera == null)
				{
					Debug.LogError($"{objectName} 을 찾을 수 없습니다.");
					return null;
				}

				fxProInstance = this.fxProCamera.GetComponent<FxPro>();
				if (fxProInstance == null)
				{
					Debug.LogError($"{objectName}에 FxPro가 없습니다.");
					return null;
				}
			}
			return fxProInstance;
		}

		private void ChangeMaterialValue(SerializableDictionary dictionary,
			float duration, string propertyName)
		{
			var objectName = dictionary["Name"];
			var start = dictionary.Get<float>("Start");
			var end = dictionary.Get<float>("End");

			var obj = this.gameObject.FindChildByName<MaskableGraphic>(objectName);
			if (obj == null)
			{
				Debug.LogError($"{objectName} 을 찾을 수 없습니다.");
				return;
			}

			var tween = MakeToTween(start, end, duration,
				value => obj.materialForRendering.SetFloat(propertyName, value));

			// If the graphic is inactive when the tween finishes, the property is reset to its
			// start value.
			tween.OnComplete(() =>
			{
				if (obj.IsActive() == false)
					obj.materialForRendering.SetFloat(propertyName, start);
			});

			Presentation.Holder.Add(tween);
		}
	}
}
