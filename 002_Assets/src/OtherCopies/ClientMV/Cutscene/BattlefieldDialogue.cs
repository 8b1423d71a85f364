/*
 * Runs battlefield-stage cutscene dialogue on top of the duel scene. String keys from the cutscene
 * are resolved to positions in this dialogue's local space, and those positions drive the
 * spotlight, the speech bubbles and the targeting arrow. Most show and hide calls forward to the
 * duel scene or battlefield and hold a named CutsceneController lock. A delayed call releases that
 * lock after a fixed presentation duration. The Simulate methods dispatch fake input messages, and
 * the spotlight methods share the highlightedSlot state. Initialize must run first, because it
 * creates the spotlight and loads the box templates that GetBoxTemplate reads.
 */
using System;
using IxmeZa;
using DG.Tweening;
using UnityEngine;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.UI;
using ClientMV.DuelScene;
using ClientMV.Cutscene;
using ClientMV.Presentation;
using EvtaRel;
using CutsceneDataRepository = ClientMV.Data.DB.CutsceneDataRepository;
using Melvezo;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// Character-box dialogue specialised for the battlefield. Box templates depend on how many
    /// boxes are open, and positions can refer to battlefield objects, HUD elements, hand cards or
    /// named slots.
    /// </summary>
    public class BattlefieldDialogue : DialogueBase
    {
        /// <summary>
        /// Sets up the base dialogue, loads the battlefield template set, removes the dimmed
        /// background image and creates the spotlight. Until this runs, templates and spotlight are
        /// not set up by this class, so GetBoxTemplate and ShowSpotlight depend on it.
        /// </summary>
        public void Initialize()
        {
            base.Initialize();
            // GetBoxTemplate indexes this table by CharacterBoxType, so every Battlefield type it
            // names must be present in the loaded set.
            templates = LoadTemplates("CharacterBox Battlefield");
            // Destroys the dimmed background image object, so this dialogue runs without that
            // overlay.
            Destroy(dimmedBackgroundImage);
            InitializeSpotlight();
        }

        void InitializeSpotlight()
        {
            var prefab = BundleResources.Load<Spotlight>("Prefabs/Cutscene/Spotlight");
            // The spotlight is parented to this transform, so the local positions returned by
            // GetLocalPosition can be passed to Focus as they are.
            spotlight = Instantiate(prefab, transform);
            spotlight.Initialize();
        }

        /// <summary>
        /// Box layout depends on how many boxes exist. Box 0 uses the trio template only when box 2
        /// exists, and box 1 only when box 3 exists. For example, with boxes 0 and 1 open, both get
        /// Duo templates. With all four open, boxes 0 and 1 get Trio templates and boxes 2 and 3
        /// get their single templates.
        /// </summary>
        public override CharacterBoxTemplateData GetBoxTemplate(int index)
        {
            switch (index)
            {
                case 0:
                    if (GetBox(2) != null)
                    {
                        return templates[CharacterBoxType.Battlefield1Trio];
                    }

                    return templates[CharacterBoxType.Battlefield1Duo];

                case 1:
                    if (GetBox(3) != null)
                    {
                        return templates[CharacterBoxType.Battlefield2Trio];
                    }

                    return templates[CharacterBoxType.Battlefield2Duo];

                case 2:
                    return templates[CharacterBoxType.Battlefield3];

                case 3:
                    return templates[CharacterBoxType.Battlefield4];

                // Any index outside 0 to 3 logs an error and yields null, so callers must handle a
                // missing template.
                default:
                    Debug.LogError($"잘못된 인덱스 접근입니다.");
                    return null;
            }
        }

        /// <summary>
        /// Maps a cutscene key to a position in this dialogue's local space. Battlefield objects go
        /// through the parent canvas's GetCanvasPosition. UI points given in world space go through
        /// InverseTransformPoint on this transform. Boxes use their own local position plus their
        /// centre offset. Checks run top to bottom and the first match wins, and any unmatched key
        /// is treated as a SlotEnum name.
        /// </summary>
        Vector3 GetLocalPosition(string key)
        {
            var canvas = gameObject.GetComponentInParent<Canvas>();

            // Exact leader keys are tested before the box lookup and before any prefix test.
            if (key == "MyLeader")
            {
                var pos = battlefield.MyLeader.transform.position;
                return canvas.GetCanvasPosition(pos);
            }

            if (key == "OpponentLeader")
            {
                var pos = battlefield.OpponentLeader.transform.position;
                return canvas.GetCanvasPosition(pos);
            }

            if (IsBoxExist(key))
            {
                var box = GetBox(key);
                // Adding LocalCenterPosition moves the point from the box's pivot to its visual
                // centre.
                return box.transform.localPosition + box.LocalCenterPosition;
            }

            if (key == "EndTurnButton")
            {
                var rectTransform = duelScene.EndTurnButton.Button.GetComponent<RectTransform>();
                // The rect's centre is local to the button's RectTransform, so it is moved to
                // world space here and then back into this dialogue's space.
                var point = rectTransform.TransformPoint(rectTransform.rect.center);
                return transform.InverseTransformPoint(point);
            }

            if (key == "MyHand")
            {
                // The whole hand is located through GetHandCardPosition called with the arguments
                // 0 and 1, then converted into local space.
                var pos = myPlayerHand.GetHandCardPosition(0, 1);
                return transform.InverseTransformPoint(pos);
            }

            // This branch must stay before the plain HandCard branch, because HandCardDown keys
            // also start with HandCard. The suffix after the 12-character prefix is a 1-based card
            // number. For example, HandCardDown2 gives index 1, and the point is then lowered by
            // 300 local units.
            if (key.StartsWith("HandCardDown"))
            {
                var tempStr = key.Substring(12);
                var handIndex = tempStr.ToInt() - 1;

                var localPosition = transform.InverseTransformPoint(myPlayerHand.GetHandCardPosition(handIndex));
                localPosition.y -= 300f;
                return localPosition;
            }

            // The suffix after the 8-character prefix is 1-based. For example, HandCard3 gives
            // hand index 2.
            if (key.StartsWith("HandCard"))
            {
                var tempStr = key.Substring(8);
                var handIndex = tempStr.ToInt() - 1;
                return transform.InverseTransformPoint(myPlayerHand.GetHandCardPosition(handIndex));
            }

            // The configured distance is added for the player's leader and subtracted for the
            // opponent's, which mirrors the bubble offset between the two sides.
            if (key == "MyLeaderSpeechBubble")
            {
                var distance = CutsceneDataRepository.PresentationData.LeaderSpeechBubbleDistance;
                var iconPos = battlefield.MyLeader.FacePivot.position;
                return canvas.GetCanvasPosition(iconPos) + (Vector3)distance;
            }

            if (key == "OpponentLeaderSpeechBubble")
            {
                var distance = CutsceneDataRepository.PresentationData.LeaderSpeechBubbleDistance;
                var iconPos = battlefield.OpponentLeader.FacePivot.position;
                return canvas.GetCanvasPosition(iconPos) - (Vector3)distance;
            }

            if (key == "DiscardButton")
            {
                var pos = GameSystem.FindModule<DetailCardModule>().GetDiscardButtonPosition();
                return canvas.GetCanvasPosition(pos);
            }

            if (key == "MyLibrary")
            {
                var pos = battlefield.MyLibrary.transform.position;
                return canvas.GetCanvasPosition(pos);
            }

            if (key == "OpponentLibrary")
            {
                var pos = battlefield.OpponentLibrary.transform.position;
                return canvas.GetCanvasPosition(pos);
            }

            if (key == "MyLifeGauge")
            {
                var pos = duelScene.MyPlayerHUD.GetLifeGaugeCenterPosition();
                return transform.InverseTransformPoint(pos);
            }

            if (key == "OpponentLifeGauge")
            {
                var pos = duelScene.OpponentPlayerHUD.GetLifeGaugeCenterPosition();
                return canvas.GetCanvasPosition(pos);
            }

            // Fallback for slot names. Enum.Parse is case-sensitive and throws an
            // ArgumentException when the key matches no SlotEnum member, so a misspelled key ends
            // here as an exception rather than a logged error.
            var slotEnum = (SlotEnum)Enum.Parse(typeof(SlotEnum), key);
            {
                var slot = duelScene.Battlefield.GetSlot(slotEnum);
                return canvas.GetCanvasPosition(slot.transform.position);
            }
        }

        /// <summary>
        /// Overload for world positions already in hand, converted with the same canvas mapping
        /// used for battlefield objects.
        /// </summary>
        Vector3 GetLocalPosition(Vector3 worldPosition)
        {
            var canvas = gameObject.GetComponentInParent<Canvas>();
            return canvas.GetCanvasPosition(worldPosition);
        }

        /// <summary>
        /// Chooses a spotlight radius from the key and focuses on the key's position. Slot and
        /// EndTurnButton keys also change scene state, which HideSpotlight undoes.
        /// </summary>
        public void ShowSpotlight(string key)
        {
            float radius;

            // This prefix also matches HandCardDown keys, so both share the 2.75 radius.
            if (key.StartsWith("HandCard"))
            {
                radius = 2.75f;
            }
            else if (key.StartsWith("Slot"))
            {
                radius = 2.5f;
                // Only keys starting with Slot are parsed as SlotEnum here, and that slot is given
                // a glow. Only the most recent slot is kept in highlightedSlot, so HideSpotlight
                // resets just that one.
                var slotEnum = (SlotEnum)Enum.Parse(typeof(SlotEnum), key);
                highlightedSlot = duelScene.Battlefield.GetSlot(slotEnum);
                highlightedSlot.SetGlowState(Slot.GlowState.MoveTarget);
            }
            else if (key == "EndTurnButton")
            {
                radius = 2f;
                // Input on the end-turn button is blocked while it is spotlighted. HideSpotlight
                // unblocks it.
                duelScene.EndTurnButton.SetInputBlock(true);
            }
            else if (key == "MyHand")
            {
                radius = 5f;
            }
            else if (key == "DiscardButton")
            {
                radius = 2f;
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
                // All other keys, such as leaders, boxes or speech-bubble keys, use a radius of 3.
                radius = 3f;
            }

            var position = GetLocalPosition(key);
            spotlight.Focus(position, radius);
        }

        /// <summary>
        /// Hides the spotlight at once and reverses the side effects of ShowSpotlight.
        /// </summary>
        public void HideSpotlight()
        {
            spotlight.QuickHide();
            // The button is unblocked on every call, whether or not the last spotlight blocked it.
            duelScene.EndTurnButton.SetInputBlock(false);

            if (highlightedSlot != null)
            {
                highlightedSlot.SetGlowState(Slot.GlowState.NoGlow);
                highlightedSlot = null;
            }
        }

        /// <summary>
        /// Places a speech bubble for a key and passes along the object it belongs to. The leader
        /// keys must be tested before the My and Opponent prefix branches. Otherwise MyLeader would
        /// be looked up as a battlefield character named Leader.
        /// </summary>
        public override void OpenSpeechBubble(string key, string text)
        {
            if (key == "MyLeader")
            {
                OpenSpeechBubble(key, GetLocalPosition("MyLeaderSpeechBubble"), text, battlefield.MyLeader.FacePivot.gameObject);
                return;
            }

            if (key == "OpponentLeader")
            {
                OpenSpeechBubble(key, GetLocalPosition("OpponentLeaderSpeechBubble"), text, battlefield.OpponentLeader.FacePivot.gameObject);
                return;
            }

            if (IsBoxExist(key))
            {
                var box = GetBox(key);
                // Box bubbles use the box's own offset from its local position instead of
                // GetLocalPosition.
                OpenSpeechBubble(key, box.transform.localPosition + box.GetSpeechBubbleOffset(), text, box.FacePivot.gameObject);
                return;
            }

            // The My prefix is stripped to get the character name. For example, MyKnight looks up
            // Knight on the player's side, and the opponent branch strips 8 characters and passes
            // true.
            if (key.StartsWith("My"))
            {
                var tempKey = key.Substring(2);
                var character = battlefield.FindCharacter(tempKey);

                var localPosition = GetLocalPosition(character.CharacterCenterTransform.position);
                // Bubbles are placed above the character and toward the opposite side of the x
                // axis. For example, a character at local x = 350 gets a bubble at x = 150 and y +
                // 100, and one at x = -350 gets x = -150.
                var offset      = localPosition.x > 0 ? new Vector3(-200, 100) : new Vector3(200, 100);
                OpenSpeechBubble(key, localPosition + offset, text, character.CharacterCenterTransform.gameObject);
                return;
            }

            if (key.StartsWith("Opponent"))
            {
                var tempKey = key.Substring(8);
                var character = battlefield.FindCharacter(tempKey, true);

                var localPosition = GetLocalPosition(character.CharacterCenterTransform.position);
                var offset      = localPosition.x > 0 ? new Vector3(-200, 100) : new Vector3(200, 100);
                OpenSpeechBubble(key, localPosition + offset, text, character.CharacterCenterTransform.gameObject);
                return;
            }

            // Keys that match no branch open no bubble and only log an error.
            Debug.LogError($"알 수 없는 key: {key}");
        }

        /// <summary>
        /// With isDirect, the leader is shown immediately with no cutscene lock. Otherwise the
        /// cutscene is locked for LeaderAppearDuration while the appear plays.
        /// </summary>
        public void ShowLeader(bool isOpponent, bool isDirect)
        {
            if (isDirect)
            {
                battlefield.ShowLeader(isOpponent, true);
                return;
            }

            var duration = PresentationTimingConstants.LeaderAppearDuration;

            // The lock id must match the string passed to Free below exactly. A mismatch would
            // leave the cutscene locked.
            CutsceneController.Lock("BattlefieldDialogue.ShowLeader");
            battlefield.ShowLeader(isOpponent);

            // The delayed Free is kept in the controller's tween keeper, so the controller has a
            // handle on the pending release.
            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.ShowLeader");
                }));
        }

        public void SpawnLeader(bool isOpponent)
        {
            var duration = PresentationTimingConstants.LeaderSpawnDuration;

            CutsceneController.Lock("BattlefieldDialogue.SpawnLeader");
            battlefield.SpawnLeader(isOpponent);

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.SpawnLeader");
                }));
        }

        public void HideLeader(bool isOpponent)
        {
            var duration = PresentationTimingConstants.LeaderDisappearDuration;

            CutsceneController.Lock("BattlefieldDialogue.HideLeader");
            battlefield.HideLeader(isOpponent);

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.HideLeader");
                }));
        }

        /// <summary>
        /// The following show and hide wrappers use the same pattern: lock under a method-named id,
        /// forward the call, then free after a fixed duration from PresentationTimingConstants.
        /// </summary>
        public void ShowRibbon(string text)
        {
            var duration = PresentationTimingConstants.RibbonDefaultDuration;

            CutsceneController.Lock("BattlefieldDialogue.ShowRibbon");
            duelScene.ShowRibbonMessage(text, RibbonMessage.Type.RibbonC_1);

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.ShowRibbon");
                }));
        }

        /// <summary>
        /// Like ShowLeader, isDirect skips the lock. isDirect is still forwarded to the duel scene.
        /// </summary>
        public void ShowHUD(bool isOpponent, bool isEffect, bool isDirect)
        {
            if (isDirect)
            {
                duelScene.ShowHUD(isOpponent, isEffect, isDirect);
                return;
            }

            var duration = PresentationTimingConstants.HudAppearDuration;

            CutsceneController.Lock("BattlefieldDialogue.ShowHUD");
            duelScene.ShowHUD(isOpponent, isEffect, isDirect);

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.ShowHUD");
                }));
        }

        /// <summary>
        /// Hiding waits the same HudAppearDuration as showing.
        /// </summary>
        public void HideHUD(bool isOpponent, bool isEffect)
        {
            var duration = PresentationTimingConstants.HudAppearDuration;

            CutsceneController.Lock("BattlefieldDialogue.HideHUD");
            duelScene.HideHUD(isOpponent, isEffect);

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.HideHUD");
                }));
        }

        public void ShowLifeGauge(bool isOpponent)
        {
            var duration = PresentationTimingConstants.HudAppearDuration;

            CutsceneController.Lock("BattlefieldDialogue.ShowLifeGauge");
            duelScene.ShowLifeGauge(isOpponent);

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.ShowLifeGauge");
                }));
        }

        public void HideLifeGauge(bool isOpponent)
        {
            var duration = PresentationTimingConstants.HudAppearDuration;

            CutsceneController.Lock("BattlefieldDialogue.HideLifeGauge");
            duelScene.HideLifeGauge(isOpponent);

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.HideLifeGauge");
                }));
        }

        /// <summary>
        /// The player's hand is shown through a ShowMyHand message, while the opponent's hand is a
        /// direct duel scene call. Both are covered by one lock.
        /// </summary>
        public void ShowHand()
        {
            var duration = PresentationTimingConstants.HudAppearDuration;

            CutsceneController.Lock("BattlefieldDialogue.ShowHand");
            new ShowMyHand().Dispatch();
            duelScene.ShowOpponentHand();

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.ShowHand");
                }));
        }

        public void HideHand()
        {
            var duration = PresentationTimingConstants.HudAppearDuration;

            CutsceneController.Lock("BattlefieldDialogue.HideHand");
            new HideMyHand().Dispatch();
            duelScene.HideOpponentHand();

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.HideHand");
                }));
        }

        public void ShowBattlefield(bool isEffect)
        {
            var duration = PresentationTimingConstants.BattlefieldAppearDuration;

            CutsceneController.Lock("BattlefieldDialogue.ShowBattlefield");
            // The as cast yields null when the scene parameter is not a
            // CampaignDuelSceneParameter, and that null is passed on to ShowBattlefield.
            var param = duelScene.DuelSceneParameter as CampaignDuelSceneParameter;
            duelScene.ShowBattlefield(param);

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.ShowBattlefield");
                }));
        }

        /// <summary>
        /// Even with direct set, the cutscene stays locked for the full BattlefieldAppearDuration.
        /// </summary>
        public void HideBattlefield(bool direct)
        {
            var duration = PresentationTimingConstants.BattlefieldAppearDuration;

            CutsceneController.Lock("BattlefieldDialogue.HideBattlefield");
            duelScene.HideBattlefield(direct);

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.HideBattlefield");
                }));
        }

        public void ShowLibrary()
        {
            var duration = PresentationTimingConstants.BattlefieldAppearDuration;

            CutsceneController.Lock("BattlefieldDialogue.ShowLibrary");
            duelScene.ShowLibrary();

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.ShowLibrary");
                }));
        }

        public void HideLibrary(bool direct)
        {
            var duration = PresentationTimingConstants.BattlefieldAppearDuration;

            CutsceneController.Lock("BattlefieldDialogue.HideLibrary");
            duelScene.HideLibrary(direct);

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.HideLibrary");
                }));
        }

        /// <summary>
        /// Closes the detail card and holds the cutscene for HudAppearDuration.
        /// </summary>
        public void HideDetailCard()
        {
            var duration = PresentationTimingConstants.HudAppearDuration;

            CutsceneController.Lock("BattlefieldDialogue.HideDetailCard");
            duelScene.HideDetailCard();

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.HideDetailCard");
                }));
        }

        public void ShowResourceHud(bool isOpponent)
        {
            var duration = PresentationTimingConstants.HudAppearDuration;

            CutsceneController.Lock("BattlefieldDialogue.ShowResourceHud");
            duelScene.ShowResourceHud(isOpponent);

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.ShowResourceHud");
                }));
        }

        public void HideResourceHud(bool isOpponent, bool direct)
        {
            var duration = PresentationTimingConstants.HudAppearDuration;

            CutsceneController.Lock("BattlefieldDialogue.HideResourceHud");
            duelScene.HideResourceHud(isOpponent, direct);

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.HideResourceHud");
                }));
        }

        /// <summary>
        /// Draws the targeting arrow between two keyed positions. With an empty fromKey, the arrow
        /// starts straight above the target by the arrow's original length. For example, length 200
        /// and a target at (100, 50) give a start of (100, 250).
        /// </summary>
        public void ShowTargetingArrow(string fromKey, string toKey, bool overrideSorting)
        {
            var toPosition = GetLocalPosition(toKey);
            Vector3 fromPosition;

            if (fromKey.IsNullOrEmpty())
            {
                fromPosition = toPosition + Vector3.up * arrowUI.originalArrowLength;
            }
            else
            {
                fromPosition = GetLocalPosition(fromKey);
            }

            arrowUI.ShowTargetingArrow(fromPosition, toPosition, overrideSorting);
        }

        public void HideTargetingArrow()
        {
            arrowUI.HideTargetingArrow();
        }

        /// <summary>
        /// A leader change updates three places: the battlefield leader, the leader info button for
        /// that side, and the name on that side's HUD.
        /// </summary>
        public void ChangeBattlefieldLeader(bool isOpponent, string leaderName, string leaderDesc)
        {
            battlefield.ChangeBattlefieldLeader(isOpponent, leaderName, leaderDesc);
            duelScene.ShowLeaderInfoButton(isOpponent);

            var hud = isOpponent ? duelScene.OpponentPlayerHUD : duelScene.MyPlayerHUD;
            hud.ChangeNames(isOpponent, leaderName);
        }

        public void FinalBlowLeader(bool isOpponent)
        {
            // The player sent is the side opposite the one named by isOpponent. true selects
            // MyPlayerNo, and false selects the opposite of MyPlayerNo.
            var player = isOpponent ? duelScene.MyPlayerNo : duelScene.MyPlayerNo.GetOppositePlayerNo();
            new FinalBlowQuery() { Player = player }.Query();
            new ShowFinalBlowMessage()
            {
                Player   = player,
                IsSpeech = false
            }.Dispatch();
        }

        /// <summary>
        /// Shows a card in the centre of the screen, built from a name and level for the chosen
        /// side. The opponent's card goes through the from-hand message, which ignores
        /// showCardText, and only the player's own card uses that flag.
        /// </summary>
        public void ShowCenterCard(bool isOppenent, string cardName, int level = 1, bool showCardText = true)
        {
            var player     = isOppenent ? duelScene.OpponentPlayerNo : duelScene.MyPlayerNo;
            var centerCard = new CardDesc(cardName, level: level, playerNo: player);

            if (isOppenent)
            {
                new ShowCenterCardFromHandMessage() { Player = player, CardToShow = centerCard }.Dispatch();
            }
            else
            {
                new ShowCenterCardMessage() { CardToShow = centerCard, ShowCardText = showCardText }.Dispatch();
            }

            // The lock is held for fade-in plus wait plus fade-out. For example, 0.3 + 1.0 + 0.3
            // holds it for 1.6 seconds.
            CutsceneController.Lock("BattlefieldDialogue.ShowCenterCard");
            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(PresentationDataRepository.Data.Common.ShowCenterCardFadeInDuration + PresentationDataRepository.Data.Common.ShowCenterCardWaitDuration + PresentationDataRepository.Data.Common.ShowCenterCardFadeOutDuration, () => CutsceneController.Free("BattlefieldDialogue.ShowCenterCard")));
        }

        /// <summary>
        /// Shows the turn text and opens a portal for each of Player1 and Player2, then holds the
        /// cutscene for StartSequenceDelay. HideBlitzPortal mirrors this with PortalCloseDelay.
        /// </summary>
        public void ShowBlitzPortal()
        {
            var duration = PresentationDataRepository.Data.BlitzModeData.StartSequenceDelay;

            // The lock id here is ShowPortal, not the method name. Free must use the same string.
            CutsceneController.Lock("BattlefieldDialogue.ShowPortal");
            new ShowBlitzTurnTextMessage().Dispatch();
            new ShowBlitzPortalMessage() {Player = PlayerNo.Player1}.Dispatch();
            new ShowBlitzPortalMessage() {Player = PlayerNo.Player2}.Dispatch();

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.ShowPortal");
                }));
        }

        public void HideBlitzPortal()
        {
            var duration = PresentationDataRepository.Data.BlitzModeData.PortalCloseDelay;

            CutsceneController.Lock("BattlefieldDialogue.HidePortal");
            new HideBlitzTurnTextMessage().Dispatch();
            new HideBlitzPortalMessage() {Player = PlayerNo.Player1}.Dispatch();
            new HideBlitzPortalMessage() {Player = PlayerNo.Player2}.Dispatch();

            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration, () => {
                    CutsceneController.Free("BattlefieldDialogue.HidePortal");
                }));
        }

        /// <summary>
        /// Dispatches a fake click on a hand card by index, with no lock and no delay.
        /// </summary>
        public void SimulateCardClick(int handIndex)
        {
            new SimulateCardClick()
            {
                HandCardIndex = handIndex,
            }.Dispatch();
        }

        /// <summary>
        /// With no popup name, a click is simulated at a fixed screen point and the method returns.
        /// Otherwise the named button inside the named popup is clicked, and nothing happens if
        /// either name is not found.
        /// </summary>
        public void SimulateButtonClick(string popupName, string buttonName)
        {
            if (popupName.IsNullOrEmpty())
            {
                // Unity's screen coordinates start at the bottom-left, so (1, pixelHeight - 1) is
                // one pixel in from the top-left corner.
                new SimulateClick() { ClickPosition = new Vector2(1, CameraEx.main.pixelHeight - 1f) }.Dispatch();
                return;
            }

            // The popup is searched for by name under the duel scene's front layers only.
            var popup = duelScene.FrontLayersTransform.FindChildByName(popupName);

            if (popup != null)
            {
                var button = popup.FindChildByName(buttonName);

                if (button != null)
                {
                    new SimulateButtonClick() { TargetButton = button.gameObject }.Dispatch();
                }
            }
        }

        /// <summary>
        /// First dispatches the corner click, then after 0.4 seconds a card-switch message that
        /// lasts CardSwitchDuration. All three Simulate methods share one lock id.
        /// </summary>
        public void SimulateCardSwitch(int handIndex)
        {
            var duration = CutsceneDataRepository.PresentationData.CardSwitchDuration;

            CutsceneController.Lock("BattlefieldDialogue.Simulate");
            {
                SimulateButtonClick(null, null);

                // This delayed call is not added to the tween keeper, unlike the release below.
                DOVirtualEx.DelayedCallFix(0.4f, () => {
                    new SimulateCardSwitch()
                    {
                        HandCardIndex = handIndex,
                        Duration      = duration
                    }.Dispatch();
                });
            }
            // The release is timed from the call, not from the delayed dispatch. For example, with
            // a duration of 1.0, the motion runs from about 0.4 to 1.4 seconds, while the lock is
            // freed at 0.9 seconds.
            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration - 0.1f, () => {
                    CutsceneController.Free("BattlefieldDialogue.Simulate");
                }));
        }

        /// <summary>
        /// Same sequence as SimulateCardSwitch, moving a hand card to a slot over
        /// CardToSlotDuration. The lock is freed at duration minus 0.1 seconds after the call.
        /// </summary>
        public void SimulateCardToSlot(int handIndex, SlotEnum endSlot)
        {
            var duration = CutsceneDataRepository.PresentationData.CardToSlotDuration;

            CutsceneController.Lock("BattlefieldDialogue.Simulate");
            {
                SimulateButtonClick(null, null);

                DOVirtualEx.DelayedCallFix(0.4f, () => {
                    new SimulateHandToSlot()
                    {
                        HandCardIndex  = handIndex,
                        TargetSlotEnum = endSlot,
                        Duration       = duration
                    }.Dispatch();
                });
            }
            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration - 0.1f, () => {
                    CutsceneController.Free("BattlefieldDialogue.Simulate");
                }));
        }

        /// <summary>
        /// Same sequence again, for a move between two slots over SlotToSlotDuration, sharing the
        /// Simulate lock id.
        /// </summary>
        public void SimulateSlotToSlot(SlotEnum startSlot, SlotEnum endSlot)
        {
            var duration = CutsceneDataRepository.PresentationData.SlotToSlotDuration;

            CutsceneController.Lock("BattlefieldDialogue.Simulate");
            {
                SimulateButtonClick(null, null);

                DOVirtualEx.DelayedCallFix(0.4f, () => {
                    new SimulateSlotToSlot()
                    {
                        StartSlotEnum = startSlot,
                        EndSlotEnum   = endSlot,
                        Duration      = duration
                    }.Dispatch();
                });
            }
            CutsceneController.EasyAddToTweenKeeper(
                DOVirtualEx.DelayedCallFix(duration - 0.1f, () => {
                    CutsceneController.Free("BattlefieldDialogue.Simulate");
                }));
        }
    }
}
