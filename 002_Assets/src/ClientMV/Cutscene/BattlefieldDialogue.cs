/*
 * Runs a scripted cutscene on top of the duel battlefield. String keys are resolved into positions
 * local to this dialogue, and those positions drive the spotlight, targeting arrow and speech
 * bubbles. Show/hide requests for leaders, HUD, hand, library and battlefield are forwarded to the
 * injected duel modules or sent as dispatched messages. Most of these methods follow one pattern:
 * lock CutsceneController under a method-specific name, trigger the effect, then schedule a
 * delayed tween that frees that same name and register it with the tween keeper. Initialize must
 * run before any spotlight call, because it creates the spotlight and loads the box templates.
 * ShowSpotlight and HideSpotlight share the highlighted slot and the end-turn input block as
 * state.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ClientMV.UI;
using ClientMV.DuelScene;
using ClientMV.Data;
using EvtaRel;
using Melvezo;
using IxmeZa;
using ClientMV.Presentation;

namespace ClientMV.Cutscene
{
	using static ClientMV.Data.DB;
	/// <summary>
	/// Dialogue variant whose character boxes use battlefield layouts. It has no dimmed backdrop,
	/// so the board stays visible while characters speak.
	/// </summary>
	public class BattlefieldDialogue : DialogueBase
	{
		/// <summary>
		/// The duel scene, battlefield and hand modules are filled in through the Injection
		/// attribute rather than assigned in this class.
		/// </summary>
		[Injection]
		private DuelSceneMainModule duelScene;
		[Injection]
		private BattlefieldModule battlefield;
        [Injection]
        private MyPlayerHandModule myPlayerHand;

        /// <summary>
        /// Box templates keyed by box type, loaded in Initialize. GetBoxTemplate indexes this
        /// directly, so a type missing from the loaded set throws a KeyNotFoundException.
        /// </summary>
        private Dictionary<CharacterBoxType, CharacterBoxTemplateData> templates;
		private Spotlight spotlight;

		/// <summary>
		/// Set only when ShowSpotlight gets a key starting with "Slot". HideSpotlight clears its
		/// glow and resets it to null, so a second show before a hide overwrites it without
		/// un-glowing the first slot.
		/// </summary>
		private Slot highlightedSlot;

		/// <summary>
		/// Linked to the scene object named "Arrow Layer". ShowTargetingArrow also reads
		/// originalArrowLength from it.
		/// </summary>
		[SceneObject("Arrow Layer")]
		protected ArrowUI arrowUI;

		public void Initialize()
		{
            // The base setup runs first, then the battlefield template set is loaded under the
            // name "CharacterBox Battlefield".
            base.Initialize();
            this.templates = this.LoadTemplates("CharacterBox Battlefield");

            // Destroying the inherited dimmed background image removes the overlay for this
            // dialogue.
            GameObject.Destroy(this.dimmedBackgroundImage);
			this.InitializeSpotlight();
		}

		private void InitializeSpotlight()
		{
			var prefab = IxmeZa.BundleResources.Load<Spotlight>("Prefabs/Cutscene/Spotlight");
			// The spotlight is parented to this transform, so the offsets GetLocalPosition returns
			// can be passed straight to Focus.
			this.spotlight = GameObject.Instantiate<Spotlight>(prefab, this.transform);
			this.spotlight.Initialize();
		}

		/// <summary>
		/// Boxes 0 and 1 switch between trio and duo layouts depending on whether box 2 or box 3
		/// exists. For example, with boxes 0–2 present, box 0 gets Battlefield1Trio but box 1 gets
		/// Battlefield2Duo because GetBox(3) is null. Any index outside 0–3 logs an error and
		/// returns null.
		/// </summary>
		public override CharacterBoxTemplateData GetBoxTemplate(int index)
		{
			switch (index)
			{
				case 0:
					if (this.GetBox(2) != null)
						return templates[CharacterBoxType.Battlefield1Trio];
					else
						return templates[CharacterBoxType.Battlefield1Duo];
				case 1:
					if (this.GetBox(3) != null)
						return templates[CharacterBoxType.Battlefield2Trio];
					else
						return templates[CharacterBoxType.Battlefield2Duo];
				case 2:
					return templates[CharacterBoxType.Battlefield3];
				case 3:
					return templates[CharacterBoxType.Battlefield4];
				default:
					Debug.LogError("잘못된 인덱스 접근입니다.");
					return null;
			}
		}

		/// <summary>
		/// Maps a key to a point in this dialogue's local space. Branch order matters:
		/// "HandCardDown" must be tested before "HandCard" because the shorter prefix matches both.
		/// Any key that falls through every branch is treated as a SlotEnum name.
		/// </summary>
		private Vector3 GetLocalPosition(string key)
		{
			var canvas = this.gameObject.GetComponentInParent<Canvas>();
			if (key == "MyLeader")
			{
				// Leader world positions are converted through the parent canvas rather than this
				// transform.
				var position = this.battlefield.MyLeader.transform.position;
				return canvas.GetCanvasPosition(position);
			}
			else if (key == "OpponentLeader")
			{
				var position = this.battlefield.OpponentLeader.transform.position;
				return canvas.GetCanvasPosition(position);
			}
			else if (IsBoxExist(key))
			{
				var box = GetBox(key);
				// Box positions already live in this dialogue's space, so the box's local position
				// plus its center offset is enough.
				return box.transform.localPosition + box.LocalCenterPosition;
			}
			else if (key == "EndTurnButton")
			{
				var rect = this.duelScene.EndTurnButton.Button.GetComponent<RectTransform>();
				// The button's rect center is taken to world space and then into this transform's
				// local space, so pivot placement does not shift the target.
				var rectCenterWorld = rect.TransformPoint(rect.rect.center);
				return this.transform.InverseTransformPoint(rectCenterWorld);
			}
			else if (key == "MyHand")
			{
				return this.transform.InverseTransformPoint(this.myPlayerHand.GetHandCardPosition(0, 1));
			}
			else if (key.StartsWith("HandCardDown"))
			{
				// The text after the 12-character prefix is parsed with ToInt(1) and made
				// zero-based. "HandCardDown3" gives index 2, and the resulting point is then moved
				// 300 units below that card.
				int index = key.Substring(12).ToInt(1) - 1;
				var position = this.transform.InverseTransformPoint(this.myPlayerHand.GetHandCardPosition(index));
				position.y -= 300;
				return position;
			}
			else if (key.StartsWith("HandCard"))
			{
				// Same parsing with the 8-character prefix, so "HandCard1" targets hand index 0.
				int index = key.Substring(8).ToInt(1) - 1;
				return this.transform.InverseTransformPoint(this.myPlayerHand.GetHandCardPosition(index));
			}
			else if (key == "MyLeaderSpeechBubble")
			{
				// The configured bubble distance is added for my leader and subtracted for the
				// opponent, which places the two leaders' bubbles on mirrored sides of their
				// faces.
				var distance = (Vector3)CutsceneDataRepository.PresentationData.LeaderSpeechBubbleDistance;
				var position = this.battlefield.MyLeader.FacePivot.position;
				return canvas.GetCanvasPosition(position) + distance;
			}
			else if (key == "OpponentLeaderSpeechBubble")
			{
				var distance = (Vector3)CutsceneDataRepository.PresentationData.LeaderSpeechBubbleDistance;
				var position = this.battlefield.OpponentLeader.FacePivot.position;
				return canvas.GetCanvasPosition(position) - distance;
			}
			else if (key == "DiscardButton")
			{
				var detailCardModule = GameSystem.FindModule<DetailCardModule>();
				var position = detailCardModule.GetDiscardButtonPosition();
				return canvas.GetCanvasPosition(position);
			}
			else if (key == "MyLibrary")
			{
				var position = this.battlefield.MyLibrary.transform.position;
				return canvas.GetCanvasPosition(position);
			}
			else if(key == "OpponentLibrary")
			{
				var position = this.battlefield.OpponentLibrary.transform.position;
				return canvas.GetCanvasPosition(position);
			}
			else if(key == "MyLifeGauge")
			{
				var position = this.duelScene.MyPlayerHUD.GetLifeGaugeCenterPosition();
				return this.transform.InverseTransformPoint(position); 
			}
			else if(key == "OpponentLifeGauge")
			{
				var position = this.duelScene.OpponentPlayerHUD.GetLifeGaugeCenterPosition(); 
				return canvas.GetCanvasPosition(position); 
			}
			else
			{
				// Enum.Parse throws for a key that matches no SlotEnum member, so an unknown key
				// ends here with an exception instead of a logged error.
				var slotEnum = (SlotEnum)System.Enum.Parse(typeof(SlotEnum), key);
				var slot = this.duelScene.Battlefield.GetSlot(slotEnum);
				return canvas.GetCanvasPosition(slot.transform.position);
			}
		}

		/// <summary>
		/// Overload for callers that already have a world position, such as character centers in
		/// OpenSpeechBubble.
		/// </summary>
		private Vector3 GetLocalPosition(Vector3 worldPosition)
		{
			var canvas = this.gameObject.GetComponentInParent<Canvas>();
			return canvas.GetCanvasPosition(worldPosition);
		}

		/// <summary>
		/// Chooses a spotlight radius by key, applies any side effect for that key, then focuses on
		/// the point from GetLocalPosition. "HandCardDown…" keys match the "HandCard" prefix and
		/// get 2.75. Leaders, boxes and other keys fall to the default of 3.
		/// </summary>
		public void ShowSpotlight(string key)
		{
			float radius = 0;
			if (key.StartsWith("HandCard"))
			{
				radius = 2.75f;
			}
			else if (key.StartsWith("Slot"))
			{
				radius = 2.5f;
				// The whole key, including its "Slot" prefix, must be a SlotEnum name, because it
				// is parsed as-is.
				var slotEnum = (SlotEnum)System.Enum.Parse(typeof(SlotEnum), key);
				this.highlightedSlot = duelScene.Battlefield.GetSlot(slotEnum);
				this.highlightedSlot.SetGlowState(Slot.GlowState.MoveTarget, false);
			}
			else if (key == "EndTurnButton")
			{
				radius = 2.0f;
				// Blocks input on the end-turn button while it is spotlighted. HideSpotlight lifts
				// the block.
				duelScene.EndTurnButton.SetInputBlock(true);
			}
			else if (key == "MyHand")
			{
				radius = 5.0f;
			}
			else if (key == "DiscardButton")
			{
				radius = 2.0f;
			}
			else if (key == "MyLibrary" || key == "OpponentLibrary")
			{
				radius = 1.5f;
			}
			else if (key == "MyLifeGauge" || key == "OpponentLifeGauge")
			{
				radius = 2.5f;
			}
			else
			{
				radius = 3;
			}

			var offset = this.GetLocalPosition(key);
			this.spotlight.Focus(offset, radius);
		}

		/// <summary>
		/// Unblocks the end-turn button on every call, whichever key was spotlighted, and removes
		/// the glow from a slot that ShowSpotlight highlighted.
		/// </summary>
		public void HideSpotlight()
		{
			this.spotlight.QuickHide();
			duelScene.EndTurnButton.SetInputBlock(false);
			if (this.highlightedSlot != null)
			{
				this.highlightedSlot.SetGlowState(Slot.GlowState.NoGlow, false);
				this.highlightedSlot = null;
			}
		}

		/// <summary>
		/// Anchors a speech bubble to the speaker's face or center object. Leader and box keys are
		/// checked before the "My"/"Opponent" prefixes, so "MyLeader" never reaches the character
		/// lookup.
		/// </summary>
		public override void OpenSpeechBubble(string key, string text)
		{
			if (key == "MyLeader")
			{
				this.OpenSpeechBubble(key, this.GetLocalPosition("MyLeaderSpeechBubble"), text, this.battlefield.MyLeader.FacePivot.gameObject);
			}
			else if (key == "OpponentLeader")
			{
				this.OpenSpeechBubble(key, this.GetLocalPosition("OpponentLeaderSpeechBubble"), text, this.battlefield.OpponentLeader.FacePivot.gameObject);
			}
			else if (this.IsBoxExist(key))
			{
				var box = GetBox(key);
				this.OpenSpeechBubble(key, box.transform.localPosition + box.GetSpeechBubbleOffset(), text, box.FacePivot.gameObject);
			}
			else if (key.StartsWith("My"))
			{
				// The name after "My" is looked up among my characters (false flag). The
				// horizontal offset points the bubble toward the screen center: a character at x =
				// 350 gets its bubble at x = 150, raised 100.
				string characterName = key.Substring(2);
				var character = this.battlefield.FindCharacter(characterName, false);
				var pos = this.GetLocalPosition(character.CharacterCenterTransform.position);
				Vector3 offset = pos.x > 0 ?
					new Vector3(-200, 100) : new Vector3(200, 100);
				this.OpenSpeechBubble(key, pos + offset, text, character.CharacterCenterTransform.gameObject);
			}
			else if (key.StartsWith("Opponent"))
			{
				// Same as above for the opponent side, with the name taken after the 8-character
				// prefix and the lookup flag set to true.
				string characterName = key.Substring(8);
				var character = this.battlefield.FindCharacter(characterName, true);
				var pos = this.GetLocalPosition(character.CharacterCenterTransform.position);
				Vector3 offset = pos.x > 0 ?
					new Vector3(-200, 100) : new Vector3(200, 100);
				this.OpenSpeechBubble(key, pos + offset, text, character.CharacterCenterTransform.gameObject);
			}
			else
			{
				Debug.LogError($"알 수 없는 key: {key}");
			}
		}

		/// <summary>
		/// When isDirect is true, the leader is shown immediately and the cutscene is not held.
		/// Otherwise the cutscene stays locked for LeaderAppearDuration.
		/// </summary>
		public void ShowLeader(bool isOpponent, bool isDirect)
		{
			if (isDirect)
			{
				this.battlefield.ShowLeader(isOpponent, true);
			}
			else
			{
				float duration = PresentationTimingConstants.LeaderAppearDuration;
				// The Lock name must match the Free name in the delayed callback exactly, or the
				// cutscene stays locked.
				CutsceneController.Lock("BattlefieldDialogue.ShowLeader");
				this.battlefield.ShowLeader(isOpponent, false);
				// The delayed free is registered with the tween keeper together with the other
				// cutscene tweens.
				Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.ShowLeader"));
				CutsceneController.EasyAddToTweenKeeper(waiting);
			}
		}

		public void SpawnLeader(bool isOpponent)
		{
			float duration = PresentationTimingConstants.LeaderSpawnDuration;
			CutsceneController.Lock("BattlefieldDialogue.SpawnLeader");
			this.battlefield.SpawnLeader(isOpponent);
			Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.SpawnLeader"));
			CutsceneController.EasyAddToTweenKeeper(waiting);
		}

		public void HideLeader(bool isOpponent)
		{
			float duration = PresentationTimingConstants.LeaderDisappearDuration;
			CutsceneController.Lock("BattlefieldDialogue.HideLeader");
			this.battlefield.HideLeader(isOpponent);
			Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.HideLeader"));
			CutsceneController.EasyAddToTweenKeeper(waiting);
		}

		public void ShowRibbon(string text)
		{
			float duration = PresentationTimingConstants.RibbonDefaultDuration;
			CutsceneController.Lock("BattlefieldDialogue.ShowRibbon");
			this.duelScene.ShowRibbonMessage(text, RibbonMessage.Type.RibbonC_1);
			Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.ShowRibbon"));
			CutsceneController.EasyAddToTweenKeeper(waiting);
		}

		/// <summary>
		/// isDirect is forwarded to ShowHUD and also decides whether the cutscene waits for
		/// HudAppearDuration.
		/// </summary>
		public void ShowHUD(bool isOpponent, bool isEffect, bool isDirect)
		{
			if (isDirect)
			{
				this.duelScene.ShowHUD(isOpponent, isEffect, isDirect);
			}
			else
			{
				float duration = PresentationTimingConstants.HudAppearDuration;
				CutsceneController.Lock("BattlefieldDialogue.ShowHUD");
				this.duelScene.ShowHUD(isOpponent, isEffect, isDirect);
				Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.ShowHUD"));
				CutsceneController.EasyAddToTweenKeeper(waiting);
			}
		}

		public void HideHUD(bool isOpponent, bool isEffect)
		{
			// Hiding reuses the appear duration as its wait time.
			float duration = PresentationTimingConstants.HudAppearDuration;
			CutsceneController.Lock("BattlefieldDialogue.HideHUD");
			this.duelScene.HideHUD(isOpponent, isEffect);
			Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.HideHUD"));
			CutsceneController.EasyAddToTweenKeeper(waiting);
		}

		public void ShowLifeGauge(bool isOpponent)
		{
			float duration = PresentationTimingConstants.HudAppearDuration;
			CutsceneController.Lock("BattlefieldDialogue.ShowLifeGauge");
			this.duelScene.ShowLifeGauge(isOpponent);
			Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.ShowLifeGauge"));
			CutsceneController.EasyAddToTweenKeeper(waiting);
		}

        public void HideLifeGauge(bool isOpponent)
        {
            float duration = PresentationTimingConstants.HudAppearDuration;
            CutsceneController.Lock("BattlefieldDialogue.HideLifeGauge");
            this.duelScene.HideLifeGauge(isOpponent);
            Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.HideLifeGauge"));
            CutsceneController.EasyAddToTweenKeeper(waiting);
        }


        /// <summary>
        /// My hand is shown through a dispatched message, while the opponent's hand is shown by a
        /// direct call on the duel scene. Both share one wait.
        /// </summary>
        public void ShowHand()
        {
            float duration = PresentationTimingConstants.HudAppearDuration;
            CutsceneController.Lock("BattlefieldDialogue.ShowHand");
            new ShowMyHand().Dispatch();
            this.duelScene.ShowOpponentHand();
            Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.ShowHand"));
            CutsceneController.EasyAddToTweenKeeper(waiting);
        }

        public void HideHand()
        {
            float duration = PresentationTimingConstants.HudAppearDuration;
            CutsceneController.Lock("BattlefieldDialogue.HideHand");
            new HideMyHand().Dispatch();
            this.duelScene.HideOpponentHand();
            Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.HideHand"));
            CutsceneController.EasyAddToTweenKeeper(waiting);
        }

        public void ShowBattlefield(bool isEffect)
		{
			float duration = PresentationTimingConstants.BattlefieldAppearDuration;
			CutsceneController.Lock("BattlefieldDialogue.ShowBattlefield");
			// The as-cast yields null when the scene parameter is not a
			// CampaignDuelSceneParameter, and that null is passed on unchanged.
			CampaignDuelSceneParameter param = this.duelScene.DuelSceneParameter as CampaignDuelSceneParameter;
			this.duelScene.ShowBattlefield(param);
			Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.ShowBattlefield"));
			CutsceneController.EasyAddToTweenKeeper(waiting);
		}

		public void HideBattlefield(bool direct)//true면 걍 바로 false면 천천히
		{
			// The lock is held for the full BattlefieldAppearDuration whatever the value of
			// direct.
			float duration = PresentationTimingConstants.BattlefieldAppearDuration;
			CutsceneController.Lock("BattlefieldDialogue.HideBattlefield");
			this.duelScene.HideBattlefield(direct);
			Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.HideBattlefield"));
			CutsceneController.EasyAddToTweenKeeper(waiting);
		}

		public void ShowLibrary()
		{
			// Uses the battlefield timing, not the HUD timing.
			float duration = PresentationTimingConstants.BattlefieldAppearDuration;
			CutsceneController.Lock("BattlefieldDialogue.ShowLibrary");
			this.duelScene.ShowLibrary();
			Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.ShowLibrary"));
			CutsceneController.EasyAddToTweenKeeper(waiting);
		}

		public void HideLibrary(bool direct)//true면 걍 바로 false면 천천히
		{
			float duration = PresentationTimingConstants.BattlefieldAppearDuration;
			CutsceneController.Lock("BattlefieldDialogue.HideLibrary");
			this.duelScene.HideLibrary(direct);
			Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.HideLibrary"));
			CutsceneController.EasyAddToTweenKeeper(waiting);
		}

		public void HideDetailCard()
		{
			float duration = PresentationTimingConstants.HudAppearDuration;
			CutsceneController.Lock("BattlefieldDialogue.HideDetailCard");
			this.duelScene.HideDetailCard();
			Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.HideDetailCard"));
			CutsceneController.EasyAddToTweenKeeper(waiting);
		}

		public void ShowResourceHud(bool isOpponent)
		{
            float duration = PresentationTimingConstants.HudAppearDuration;
			CutsceneController.Lock("BattlefieldDialogue.ShowResourceHud");
			this.duelScene.ShowResourceHud(isOpponent);
			Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.ShowResourceHud"));
			CutsceneController.EasyAddToTweenKeeper(waiting);
		}

		public void HideResourceHud(bool isOpponent, bool direct)
		{
            float duration = PresentationTimingConstants.HudAppearDuration;
			CutsceneController.Lock("BattlefieldDialogue.HideResourceHud");
			this.duelScene.HideResourceHud(isOpponent, direct);
			Sequence waiting = DOVirtualEx.DelayedCallFix(duration, () => CutsceneController.Free("BattlefieldDialogue.HideResourceHud"));
			CutsceneController.EasyAddToTweenKeeper(waiting);
		}

		/// <summary>
		/// With an empty fromKey, the arrow starts straight above the target by the arrow's
		/// original length. For example, a target at (0, 0) with length 400 starts at (0, 400).
		/// </summary>
		public void ShowTargetingArrow(string fromKey, string toKey, bool overrideSorting)
		{
			Vector3 endPos = this.GetLocalPosition(toKey);
			Vector3 startPos;
			if (fromKey.IsNullOrEmpty())
				startPos = endPos + Vector3.up * this.arrowUI.originalArrowLength;
			else
				startPos = this.GetLocalPosition(fromKey);
			arrowUI.ShowTargetingArrow(startPos, endPos, overrideSorting);
		}

		public void HideTargetingArrow()
		{
			arrowUI.HideTargetingArrow();
		}

		/// <summary>
		/// Updates the leader on the battlefield, shows that side's leader info button, and renames
		/// the matching player HUD, so all three stay in step.
		/// </summary>
		public void ChangeBattlefieldLeader(bool isOpponent, string leaderName, string leaderDesc)
		{
			this.battlefield.ChangeBattlefieldLeader(isOpponent, leaderName, leaderDesc);
			this.duelScene.ShowLeaderInfoButton(isOpponent);
			var board = isOpponent ? this.duelScene.OpponentPlayerHUD : this.duelScene.MyPlayerHUD;
			board.ChangeNames(isOpponent, leaderName);
		}

		public void FinalBlowLeader(bool isOpponent)
		{
			// The player chosen is the side opposite the one named by isOpponent: true selects
			// MyPlayerNo. The query and the message use that same player, and no cutscene lock is
			// taken.
			var player = isOpponent ? duelScene.MyPlayerNo : duelScene.MyPlayerNo.GetOppositePlayerNo();
			new FinalBlowQuery() { Player = player }.Query();
			new ShowFinalBlowMessage() { Player = player, IsSpeech = false }.Dispatch();
		}

		public void ShowCenterCard(bool isOppenent, string cardName, int level = 1, bool showCardText = true)
		{
			var player = isOppenent ? duelScene.OpponentPlayerNo : duelScene.MyPlayerNo;
			// The card description is built from the card name, level, player and the cost looked
			// up in card data, with -1 as its second argument.
			var descData = new CardDesc(cardName, -1, level, player, CardDataRepository.GetCardData(cardName).cost);
			if (isOppenent)
			{				
				// Opponent cards use the from-hand variant, which carries the player. The
				// showCardText flag only applies to my own cards.
				new ShowCenterCardFromHandMessage().Set(cca => { cca.Player = player; cca.CardToShow = descData; }).Dispatch();
			}
			else
			{
				new ShowCenterCardMessage().Set(scc => { scc.CardToShow = descData; scc.ShowCardText = showCardText; }).Dispatch();
            }	         


			CutsceneController.Lock("BattlefieldDialogue.ShowCenterCard");

			// The wait is the sum of fade-in, hold and fade-out. For example, 0.3 + 1.0 + 0.3
			// holds the cutscene for 1.6 seconds.
			float duration = 0;
			duration += PresentationDataRepository.Data.Common.ShowCenterCardFadeInDuration;
			duration += PresentationDataRepository.Data.Common.ShowCenterCardWaitDuration;
			duration += PresentationDataRepository.Data.Common.ShowCenterCardFadeOutDuration;

			Sequence seq = DOVirtualEx.DelayedCallFix(duration, () => { CutsceneController.Free("BattlefieldDialogue.ShowCenterCard"); });
			CutsceneController.EasyAddToTweenKeeper(seq);
		}

		public void ShowBlitzPortal()
		{
			float duration = PresentationDataRepository.Data.BlitzModeData.StartSequenceDelay;
			// The lock name here is "ShowPortal", not the method name, and the same pairing
			// applies to "HidePortal" below.
			CutsceneController.Lock("BattlefieldDialogue.ShowPortal");

			new ShowBlitzTurnTextMessage().Dispatch();
			// Portals and their hide counterparts are sent for both players, one message per side.
			new ShowBlitzPortalMessage() { Player = EvtaRel.PlayerNo.Player1 }.Dispatch();
			new ShowBlitzPortalMessage() { Player = EvtaRel.PlayerNo.Player2 }.Dispatch();

			Sequence seq = DOVirtualEx.DelayedCallFix(duration, () => { CutsceneController.Free("BattlefieldDialogue.ShowPortal"); });
			CutsceneController.EasyAddToTweenKeeper(seq);
		}

		public void HideBlitzPortal()
		{
			float duration = PresentationDataRepository.Data.BlitzModeData.PortalCloseDelay;
			CutsceneController.Lock("BattlefieldDialogue.HidePortal");
			new HideBlitzTurnTextMessage().Dispatch();
			new HideBlitzPortalMessage() { Player = EvtaRel.PlayerNo.Player1 }.Dispatch();
			new HideBlitzPortalMessage() { Player = EvtaRel.PlayerNo.Player2 }.Dispatch();
			Sequence seq = DOVirtualEx.DelayedCallFix(duration, () => { CutsceneController.Free("BattlefieldDialogue.HidePortal"); });
			CutsceneController.EasyAddToTweenKeeper(seq);
		}



		/// <summary>
		/// Dispatches a synthetic click on the given hand index with no cutscene lock.
		/// </summary>
		public void SimulateCardClick(int handIndex)
		{
			new SimulateCardClick() { HandCardIndex = handIndex }.Dispatch();
		}

		/// <summary>
		/// With no popup name, a synthetic click lands at pixel (1, height − 1), the top-left
		/// corner of the screen; on a 1080-pixel-high camera that is (1, 1079). Otherwise the named
		/// button is searched for under the named popup in the front layers, and nothing happens if
		/// either one is absent.
		/// </summary>
		public void SimulateButtonClick(string popupName, string buttonName)
		{
			if (popupName.IsNullOrEmpty())
			{
				new SimulateClick() { ClickPosition = new Vector2(1, Camera.main.pixelHeight - 1) }.Dispatch();
			}
			else
			{
				Transform popup = this.duelScene.FrontLayersTransform.FindChildByName(popupName);
				if (popup != null)
				{
					Transform button = popup.FindChildByName(buttonName);
					if (button != null)
						new SimulateButtonClick() { TargetButton = button.gameObject }.Dispatch();
				}
			}
		}


		/// <summary>
		/// Sends the corner click first, dispatches the card switch 0.4 s later, and frees the
		/// shared "Simulate" lock at duration − 0.1 s from the call. With duration 1.5, the switch
		/// starts at 0.4 s and the lock frees at 1.4 s. If duration is below 0.5, the lock frees
		/// before the switch is even dispatched.
		/// </summary>
		public void SimulateCardSwitch(int handIndex)
		{
			float duration = ClientMV.Data.DB.CutsceneDataRepository.PresentationData.CardSwitchDuration;
			CutsceneController.Lock("BattlefieldDialogue.Simulate");
			SimulateButtonClick(null, null);

			// This delayed dispatch is not added to the tween keeper, unlike the lock-release
			// sequence.
			DOVirtualEx.DelayedCallFix(0.4f, () =>
			{
				new SimulateCardSwitch() { HandCardIndex = handIndex, Duration = duration}.Dispatch();
			});
			Sequence waiting = DOVirtualEx.DelayedCallFix(duration-0.1f, () => CutsceneController.Free("BattlefieldDialogue.Simulate"));
			CutsceneController.EasyAddToTweenKeeper(waiting);
		}
		/// <summary>
		/// Same click-then-delay pattern as SimulateCardSwitch, moving a hand card onto endSlot
		/// over CardToSlotDuration under the shared "Simulate" lock name.
		/// </summary>
		public void SimulateCardToSlot(int handIndex, SlotEnum endSlot)
		{
			float duration = ClientMV.Data.DB.CutsceneDataRepository.PresentationData.CardToSlotDuration;
			CutsceneController.Lock("BattlefieldDialogue.Simulate");
			SimulateButtonClick(null, null);

			DOVirtualEx.DelayedCallFix(0.4f, () =>
			{
				new SimulateHandToSlot() { HandCardIndex = handIndex, TargetSlotEnum = endSlot, Duration = duration }.Dispatch();
			});
			Sequence waiting = DOVirtualEx.DelayedCallFix(duration - 0.1f, () => CutsceneController.Free("BattlefieldDialogue.Simulate"));
			CutsceneController.EasyAddToTweenKeeper(waiting);
		}
		/// <summary>
		/// Same pattern for dragging from one slot to another, timed by SlotToSlotDuration. Because
		/// all three simulate methods share one lock name, their lock and free calls use the same
		/// key.
		/// </summary>
		public void SimulateSlotToSlot(SlotEnum startSlot, SlotEnum endSlot)
		{
			float duration = ClientMV.Data.DB.CutsceneDataRepository.PresentationData.SlotToSlotDuration;
			CutsceneController.Lock("BattlefieldDialogue.Simulate");
			SimulateButtonClick(null, null);

			DOVirtualEx.DelayedCallFix(0.4f, () =>
			{
				new SimulateSlotToSlot() { StartSlotEnum = startSlot, EndSlotEnum = endSlot, Duration = duration }.Dispatch();
			});
			Sequence waiting = DOVirtualEx.DelayedCallFix(duration - 0.1f, () => CutsceneController.Free("BattlefieldDialogue.Simulate"));
			CutsceneController.EasyAddToTweenKeeper(waiting);
		}		
	}
}
