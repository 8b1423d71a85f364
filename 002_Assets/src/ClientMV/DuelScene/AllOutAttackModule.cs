/*
 * Drives the all-out attack presentation in the duel scene by reacting to a series of messages,
 * each of which starts one visual, sound or camera step. The initialize message opens the
 * presentation by recording which HUDs and hands were visible and where the debug button sits. The
 * end message restores those, rolls the camera back and closes the presentation. In between,
 * handlers pick the attacker or defender leader from the side flag, read prefab paths, durations
 * and tuning values from the sequence data getter, and spawn sequences or onomatopoeia under the
 * front layers. Flags for presentation, camera movement, camera shake and last cut-in are shared
 * between handlers and decide whether a hit shakes the camera and how.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Sound;
using ClientMV.CommonTools;
using ClientMV.UI;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 全体攻撃演出モジュール
    /// </summary>
    public class AllOutAttackModule : Module
    {
        [SceneObject("Root")]
        private GameObject root = null;
        public GameObject Root => root;

        [SceneObject("Root/GameCamera")]
        private GameObject gameCamera;
        public GameObject GameCamera => gameCamera;

        [SceneObject("Root/CharacterLayer")]
        private Transform characterLayer;
        public Transform CharacterLayer => characterLayer;

        [SceneObject("Root/SlotLayer")]
        private Transform slotLayer;
        public Transform SlotLayer => slotLayer;

        [SceneObject("Root/Front Layers")]
        private Transform frontLayers;
        public Transform FrontLayers => frontLayers;

        [SceneObject("Root/UILayers")]
        private Transform uiLayers;
        public Transform UILayers => uiLayers;

        [Injection]
        private BattlefieldModule battlefield = null;

        [Injection]
        private AllOutAttackOptionModule optionModule = null;

        [Injection]
        private DuelSceneMainModule duelSceneMainModule = null;

        [Injection]
        private MyPlayerHandModule myPlayerHandModule = null;

        [Injection]
        private OpponentPlayerHandModule opponentPlayerHandModule = null;

        /// <summary>
        /// Set by either character cut-in handler and cleared only on initialize; while true, every
        /// hit uses the short slowed shake followed by a black fade.
        /// </summary>
        private bool lastCutIn = false;
        /// <summary>
        /// True from the initialize message until the end message; HideHUDs, ShowHUDs and camera
        /// shake all do nothing while it is false.
        /// </summary>
        private bool isOnPresentation = false;
        private AllOutAttackSequenceDataGetter sequenceDataGetter = null;
        private AllOutAttackSpeechBubblePlayer speechBubblePlayer = null;
        private AllOutAttackBattlefieldSlotEffectPlayer slotEffectPlayer = null;
        private AllOutAttackOnomatopoeicPlayer onomatopoeicPlayer = null;
        private GameObject debugButton = null;
        private Vector2 debugButtonOriginalPosition = Vector2.zero;
        /// <summary>
        /// Camera local pose captured once in OnRegistered, not at each initialize, and used as the
        /// target of the rollback in the end handler.
        /// </summary>
        private Vector3 originalCameraPosition = Vector3.zero;
        private Vector3 originalCameraRotation = Vector3.zero;
        /// <summary>
        /// onCameraMove is true while a camera-move timeline runs and onCameraShake while a shake
        /// tween runs; either one blocks a new shake, so two tweens never drive the camera position
        /// from this module at once.
        /// </summary>
        private bool onCameraMove = false;
        private bool onCameraShake = false;
        /// <summary>
        /// Visibility recorded at initialize; hide and show dispatch messages only for the HUDs and
        /// hands that were visible then, so anything already hidden before the attack stays hidden
        /// after it.
        /// </summary>
        private bool preservedMyHUDShowState = false;
        private bool preservedOpponentHUDShowState = false;
        private bool preservedMyHandShowState = false;
        private bool preservedOpponentHandShowState = false;
        /// <summary>
        /// Kept for the whole module lifetime so a character cut-in can kill whichever counter is
        /// currently shown.
        /// </summary>
        private AllOutAttackAttackCounterPlayer attackCounterPlayer = new AllOutAttackAttackCounterPlayer();
        /// <summary>
        /// Pool for hit onomatopoeia; GetRandomPanelOnomatopoeicType picks one of the three entries
        /// per hit.
        /// </summary>
        private AllOutAttackOnomatopoeicType[] panelOnomatopoeicTypes = new AllOutAttackOnomatopoeicType[]
        {
            AllOutAttackOnomatopoeicType.Blam,
            AllOutAttackOnomatopoeicType.Wham,
            AllOutAttackOnomatopoeicType.Boooom,
        };

        /// <summary>
        /// Captures the camera pose before any presentation moves it, then creates and registers
        /// the three helper players, which OnUnregistering unregisters in the same order.
        /// </summary>
        public override void OnRegistered()
        {
            PreserveCurrentGameCameraTransform();
            speechBubblePlayer = new AllOutAttackSpeechBubblePlayer(FrontLayers);
            slotEffectPlayer = new AllOutAttackBattlefieldSlotEffectPlayer(battlefield);
            onomatopoeicPlayer = new AllOutAttackOnomatopoeicPlayer();
            speechBubblePlayer.RegisterSelf();
            slotEffectPlayer.RegisterSelf();
            onomatopoeicPlayer.RegisterSelf();
            sequenceDataGetter = new AllOutAttackSequenceDataGetter();
        }

        public override void OnUnregistering()
        {
            speechBubblePlayer.UnregisterSelf();
            slotEffectPlayer.UnregisterSelf();
            onomatopoeicPlayer.UnregisterSelf();
        }

        private void PreserveCurrentGameCameraTransform()
        {
            originalCameraPosition = gameCamera.transform.localPosition;
            originalCameraRotation = gameCamera.transform.localEulerAngles;
        }

        /// <summary>
        /// True means the local player's leader attacks; DefenderLeader returns the other leader,
        /// so the two methods always give opposite sides for the same flag.
        /// </summary>
        private Leader AttackerLeader(bool isAttackerMyLeader)
        {
            return !isAttackerMyLeader ? battlefield.OpponentLeader : battlefield.MyLeader;
        }

        private Leader DefenderLeader(bool isAttackerMyLeader)
        {
            return !isAttackerMyLeader ? battlefield.MyLeader : battlefield.OpponentLeader;
        }

        /// <summary>
        /// Has to come before the other handlers: until it runs, isOnPresentation is false, so HUD
        /// changes and camera shakes are ignored, and the preserved UI states are not refreshed.
        /// </summary>
        [Handler]
        private void OnMessage(AllOutAttackInitializeMessage msg)
        {
            isOnPresentation = true;
            lastCutIn = false;
            PreserveUIStates();
            SetupDebugButton();
        }

        private void PreserveUIStates()
        {
            preservedMyHUDShowState = duelSceneMainModule.MyPlayerHUD.IsShowHud();
            preservedOpponentHUDShowState = duelSceneMainModule.OpponentPlayerHUD.IsShowHud();
            preservedMyHandShowState = !myPlayerHandModule.IsHide();
            preservedOpponentHandShowState = !opponentPlayerHandModule.IsHide();
        }

        private void SetupDebugButton()
        {
            // The button may be absent; in that case its position is not recorded and HideHUDs and
            // RollBackDebugButton skip it.
            debugButton = root.FindChildByName("OpenDebugPanel");

            if (debugButton != null)
            {
                debugButtonOriginalPosition = debugButton.GetComponent<RectTransform>().anchoredPosition;
            }
        }

        [Handler]
        private void OnMessage(AllOutAttackShowFinishSentenceMessage msg)
        {
            if (optionModule.GetOption(BattlelineAttackType.UseInitiationOnomatopoeic))
            {
                PlayFinishFormationOnomatopoeic(msg.FormationID, msg.IsMyLeaders);
            }
        }

        /// <summary>
        /// The formation is looked up by ID; the local side chooses a label by formation type,
        /// while the opponent side shows the same incoming label whatever the formation.
        /// </summary>
        private void PlayFinishFormationOnomatopoeic(string formationID, bool isMyLeaders)
        {
            AllOutAttackFormation formation = DB.AllOutAttackFormationRepository.GetFormation(formationID);

            if (isMyLeaders)
            {
                PlayMyLeadersFormationOnomatopoeic(formation.FormationType);
            }
            else
            {
                PlayOpponentLeadersFormationOnomatopoeic(formation.FormationType);
            }
        }

        private void PlayMyLeadersFormationOnomatopoeic(
            AllOutAttackFormationType formationType)
        {
            // A one-line formation shows BattleLineInitiated at once; any other formation type
            // shows BattleLines after 0.1 s. All labels in this module use depth 1000.
            switch (formationType)
            {
                case AllOutAttackFormationType.OneLine:
                {
                    AllOutAttackOnomatopoeicPlayer.PlayOnomatopoeic(
                        FrontLayers,
                        AllOutAttackOnomatopoeicType.BattleLineInitiated,
                        labelDepth: 1000);
                }
                break;

                default:
                {
                    AllOutAttackOnomatopoeicPlayer.PlayOnomatopoeic(
                        FrontLayers,
                        AllOutAttackOnomatopoeicType.BattleLines,
                        labelDepth: 1000,
                        delay: 0.1F);
                }
                break;
            }
        }

        private void PlayOpponentLeadersFormationOnomatopoeic(
            AllOutAttackFormationType formationType)
        {
            AllOutAttackOnomatopoeicPlayer.PlayOnomatopoeic(
                FrontLayers,
                AllOutAttackOnomatopoeicType.BattleLineIncoming,
                labelDepth: 1000,
                delay: 0.1F);
        }

        [Handler]
        private void OnMessage(AllOutAttackLeaderRisingUpMessage msg)
        {
            // Attacker, defender and slot moves start together; HUDs are hidden 0.9 s later and
            // the start sound plays immediately.
            Leader attackerLeader = AttackerLeader(msg.IsMyLeaders);
            var moveAttackerSequence = new AllOutAttackStartAttackerLeaderMoveSequence(attackerLeader);
            moveAttackerSequence.Play();

            Leader defenderLeader = DefenderLeader(msg.IsMyLeaders);
            var moveDefenderSequence = new AllOutAttackStartDefenderLeaderMoveSequence(defenderLeader);
            moveDefenderSequence.Play();

            var moveSlotSequence = new AllOutAttackStartBattlefieldSlotMoveSequence(
                slotLayer,
                characterLayer,
                msg.IsMyLeaders);
            moveSlotSequence.Play();

            HideHUDs(0.9F);
            PlayAllOutAttackStartSound(msg.AttackCharacterCount);
        }

        private void PlayAllOutAttackStartSound(int numAttackers)
        {
            // Four or more attackers select the _02 sound group; three or fewer, including zero,
            // select _01.
            if (numAttackers > 3)
            {
                SoundModule.PlaySoundGroup("Bf_Stage_AllOutAttack_02");
            }
            else
            {
                SoundModule.PlaySoundGroup("Bf_Stage_AllOutAttack_01");
            }
        }

        [Handler]
        private void OnMessage(AllOutAttackLeaderFocusMessage msg)
        {
            // The attacker's current speech is ended first so its bubble does not overlap the
            // focus sequence; the message's own parameter is used when present, otherwise one is
            // built from the attacker's name.
            AttackerLeader(msg.IsMyLeaders).ForceSpeakEnd();

            var param = msg.Parameter ?? new AllOutAttackLeaderFocusParameter(
                AttackerLeader(msg.IsMyLeaders).Name);

            var sequence = new AllOutAttackLeaderFocusSequence(
                FrontLayers,
                msg.IsMyLeaders,
                param);

            sequence.PlayAndDestroySelf();
        }

        [Handler]
        private void OnMessage(AllOutAttackLeaderFocusWithDepthMapMessage msg)
        {
            AttackerLeader(msg.IsMyLeaders).ForceSpeakEnd();

            // Same fallback as the plain focus handler, but the built parameter also carries the
            // side flag.
            AllOutAttackLeaderFocusWithDepthMapParameter param =
                msg.Parameter ?? new AllOutAttackLeaderFocusWithDepthMapParameter(
                    AttackerLeader(msg.IsMyLeaders).Name,
                    msg.IsMyLeaders);

            var sequence = new AllOutAttackLeaderFocusSequenceWithDepthMap(
                FrontLayers,
                msg.IsMyLeaders,
                param);

            sequence.PlayAndDestroySelf();
        }

        [Handler]
        private void OnMessage(AllOutAttackCameraMoveMessage msg)
        {
            // Set before the timeline starts so hits arriving during the move do not shake the
            // camera.
            onCameraMove = true;

            string prefabPath = sequenceDataGetter.GetPrefabPath(AllOutAttackSequencePrefabType.CameraMove, msg.IsMyLeaders);
            PlayableDirectorHelper helper = DirectorTool.PlayOnce(prefabPath, frontLayers.transform, null, null, true);
            // Binds the game camera to output 0 of the timeline so the timeline moves it, and
            // registers ShowHUDs under the "ShowHUDs" key so the timeline can bring the HUDs back
            // mid-move.
            helper.SetGenericBinding(0, gameCamera);
            helper.ActionPool["ShowHUDs"] = new System.Action<float>(ShowHUDs);

            // On completion the camera binding is cleared and onCameraMove is reset, which allows
            // hit shakes again.
            helper.AddOnComplete(() =>
            {
                helper.SetGenericBinding(0, null);

                onCameraMove = false;
            });
        }

        [Handler]
        private void OnMessage(AllOutAttackHideScreen msg)
        {
            HideScreen(msg.IsMyLeaders);
        }

        private void HideScreen(bool isMyLeaders)
        {
            string prefabPath = sequenceDataGetter.GetPrefabPath(AllOutAttackSequencePrefabType.HideScreen, isMyLeaders);
            // Spawned under root and moved to the last sibling position, the same handling the
            // energy-up effect gets under the attacker's billboard.
            DirectorTool.PlayOnce(prefabPath, root.transform, obj => obj.transform.SetAsLastSibling(), null, true);
        }

        [Handler]
        private void OnMessage(AllOutAttackEnergyUpMessage msg)
        {
            string prefabPath = sequenceDataGetter.GetPrefabPath(AllOutAttackSequencePrefabType.EnergyUp, msg.IsMyLeaders);
            DirectorTool.PlayOnce(prefabPath, AttackerLeader(msg.IsMyLeaders).BillboardTransform, obj => obj.transform.SetAsLastSibling(), null, true);
        }

        [Handler]
        private void OnMessage(AllOutAttackEnergyDownMessage msg)
        {
            // One slot-effect message per attacking slot, each carrying the same side-specific
            // EnergyDown timeline prefab path.
            foreach(var item in msg.AttackerSlotEnumList)
            {
                AllOutAttackPlaySlotEffectMessage param = new AllOutAttackPlaySlotEffectMessage();
                param.SlotEnum = item;
                param.PrefabPath = sequenceDataGetter.GetPrefabPath(AllOutAttackSequencePrefabType.EnergyDown, msg.IsMyLeaders);
                param.IsTimelinePrefab = true;
                param.Dispatch();
            }
        }

        [Handler]
        private void OnMessage(AllOutAttackGroupCutInMessage msg)
        {
            // Ends the attacker's speech only if it is speaking, before the group cut-in takes the
            // screen.
            CloseExistingSpeechBubble(AttackerLeader(msg.IsMyLeaders));

            var groupCutInSequence = new AllOutAttackGroupCutInSequence(
                FrontLayers,
                msg.AttackerData,
                msg.IsMyLeaders);

            groupCutInSequence.PlayAndDestroySelf();

            // The transition sound starts 0.2 s after the group cut-in.
            SoundModule.PlaySoundGroup("Bf_Stage_AllOutAttack_Transition", delay: 0.2F);
        }

        private void CloseExistingSpeechBubble(Leader leader)
        {
            if (leader.IsSpeaking)
            {
                leader.ForceSpeakEnd();
            }
        }

        [Handler]
        private void OnMessage(AllOutAttackSideCutInMessage msg)
        {
            var sequence = new AllOutAttackSideCutInSequence(
                FrontLayers,
                msg.CardName,
                msg.IsRightSide,
                msg.IsMyLeaders);
            sequence.Play();
        }

        [Handler]
        private void OnMessage(AllOutAttackPlayAttackCounterMessage msg)
        {
            // The counter is placed at the defender's figure, uses yellow, and lasts as long as
            // the data getter reports for the AttackCount entry of that side.
            if (optionModule.GetOption(BattlelineAttackType.UseAttackCount))
            {
                attackCounterPlayer.Play(
                    FrontLayers,
                    DefenderLeader(msg.IsMyLeaders).FigureTransform.position, // ↑画面幅の調整を入れずにワールド座標を放り込んでいます
                    msg.IsMyLeaders,
                    Color.yellow,
                    msg.AttackCount,
                    sequenceDataGetter.GetDuration(AllOutAttackSequencePrefabType.AttackCount, msg.IsMyLeaders));
            }
        }

        [Handler]
        private void OnMessage(AllOutAttackPlayHitOnomatopoeicMessage msg)
        {
            if (optionModule.GetOption(BattlelineAttackType.UseAttackCountOnomatopoeic))
            {
                // The label is drawn 0.2 s late at a randomised spot near the defender, with
                // position and scale both taken from that side's extra keys.
                AllOutAttackOnomatopoeicType type = GetRandomPanelOnomatopoeicType();

                AllOutAttackOnomatopoeicPlayer.PlayOnomatopoeic(
                    FrontLayers,
                    type,
                    labelDepth: 1000,
                    delay: 0.2F,
                    position: HitOnomatopoeicPosition(msg.IsMyLeaders),
                    scale: HitOnomatopoeicScale(msg.IsMyLeaders));
            }
        }

        /// <summary>
        /// Returns an offset in FrontLayers units. When the opponent attacks, X is drawn from 0..1
        /// and Y from 0.5..1, so the label stays on the positive side of both axes; when the local
        /// player attacks both axes cover -1..1. Each is multiplied by the side's
        /// HitOnLeaderOnomatopoeicOffset value, or 300 if unset: an opponent attack with X 0.4, Y
        /// 0.75 and the default gives (120, 225, 0).
        /// </summary>
        private Vector3 HitOnomatopoeicOffset(bool isAttackerMyLeader)
        {
            // オフセットのXとYをそれぞれランダムで決定
            const float THRESHOLD_FOR_MY_ATTACKER = 0.5F;
            float randomValueX = !isAttackerMyLeader ? UnityEngine.Random.Range(0.0F, 1.0F) : UnityEngine.Random.Range(-1.0F, 1.0F);
            float randomValueY = !isAttackerMyLeader ? UnityEngine.Random.Range(THRESHOLD_FOR_MY_ATTACKER, 1.0F) : UnityEngine.Random.Range(-1.0F, 1.0F);

            // ランダム決定した値をオフセットの最大値倍して返却
            const float DefaultOffset = 300.0F;
            float randomOffsetX = randomValueX * sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.HitOnLeaderOnomatopoeicOffset, isAttackerMyLeader).GetFloat(DefaultOffset);
            float randomOffsetY = randomValueY * sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.HitOnLeaderOnomatopoeicOffset, isAttackerMyLeader).GetFloat(DefaultOffset);

            return new Vector3(randomOffsetX, randomOffsetY);
        }

        /// <summary>
        /// The defender figure's world position is converted into FrontLayers' local space before
        /// the offset is added, so position and offset are in the same space as FrontLayers, which
        /// is passed to PlayOnomatopoeic alongside it.
        /// </summary>
        private Vector3 HitOnomatopoeicPosition(bool isAttackerMyLeader)
        {
            return FrontLayers.InverseTransformPoint(DefenderLeader(isAttackerMyLeader).FigureTransform.position) + HitOnomatopoeicOffset(isAttackerMyLeader);
        }

        /// <summary>
        /// Uniform scale from the side's extra key, 1 when the key gives no value.
        /// </summary>
        private Vector3 HitOnomatopoeicScale(bool isAttackerMyLeader)
        {
            const float Default = 1.0F;
            var scale = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.HitOnLeaderOnomatopoeicScale, isAttackerMyLeader).GetFloat(Default);
            return new Vector3(scale, scale, scale);
        }

        private AllOutAttackOnomatopoeicType GetRandomPanelOnomatopoeicType()
        {
            // Unity's integer Random.Range excludes the upper bound, so index is 0, 1 or 2 and
            // never out of range.
            int index = UnityEngine.Random.Range(0, panelOnomatopoeicTypes.Length);
            return panelOnomatopoeicTypes[index];
        }

        [Handler]
        private void OnMessage(BattlelineAttackHitMessage msg)
        {
            // Every hit tries to shake; only the final attack also vibrates the device with the
            // failure haptic type.
            ShakeCamera();

            if (msg.IsFinalAttack)
            {
                VibrationModule.VibrateDevice(CustomAndroidVibration.Default, MoreMountains.NiceVibrations.HapticTypes.Failure, VibrationModule.VibrationConfig.Duel);
            }
        }

        private void ShakeCamera()
        {
            if (IsShouldNotShakeCamera())
            {
                return;
            }

            PlayShakeCameraTween();

            // After a character cut-in, the shake is followed by a black fade, but only when the
            // shake itself was allowed to start.
            if (lastCutIn)
            {
                DoScreenFadeOut();
            }
        }

        private bool IsShouldNotShakeCamera()
        {
            // すでにカメラがシェイクしている、
            // カメラが移動している間、演出が始まっていない間は
            // カメラを振動させないようにする
            return onCameraShake || onCameraMove || !isOnPresentation;
        }

        private void PlayShakeCameraTween()
        {
            onCameraShake = true;

            // Normal hit: 0.3 s, strength 0.3, vibrato 60. After a cut-in: 0.1 s, strength 0.25,
            // vibrato 150, and with timeScale 0.1 it lasts about 1 s of real time. onCameraShake
            // is cleared on completion, which lets the next hit shake again.
            Tween shakeTween = !lastCutIn ?
                gameCamera.transform.DOShakePosition(0.3F, 0.3F, 60, 90, fadeOut : true)
                    : gameCamera.transform.DOShakePosition(0.1F, 0.25F, 150, 90, fadeOut : true);
            shakeTween.OnComplete(() =>
            {
                onCameraShake = false;
            });

            //EXダメージを受けた際はスローを入れる
            if (lastCutIn)
            {
                shakeTween.timeScale = 0.1f;
            }
        }

        //EXダメージを受けた際は画面を真っ暗にする
        private void DoScreenFadeOut()
        {
            // The black fade comes from the effect pool under root, gets a Canvas bound to the
            // game camera, plays its timeline at half speed, and is despawned after a delay of
            // helper.Duration.
            var fade = EffectPrefabPool.Spawn("Prefabs/CutScene/AllOutAttack/Fx_AllOutSimpleBlack", root.transform);

            var ui = fade.GetOrAddComponent<Canvas>();
            ui.worldCamera = gameCamera.GetComponent<Camera>();

            var helper = fade.GetComponent<PlayableDirectorHelper>();
            helper.SetTimeScale(0.5f);

            IxmeZa.DOVirtualEx.DelayedCallFix(helper.Duration, () => EffectPrefabPool.Despawn(fade, true));
        }

        [Handler]
        private void OnMessage(AllOutAttackCharacterCutInMessage msg)
        {
            // From here on, hits use the slowed shake and fade; the running attack counter is
            // killed so it does not stay on screen during the cut-in.
            lastCutIn = true;

            attackCounterPlayer.KillCurrentAttackCounter();

            var param = msg.Parameter ?? new AllOutAttackCharacterCutInParameter(
                msg.CardName,
                msg.IsMyLeaders);

            var sequence = new AllOutAttackCharacterCutInSequence(
                FrontLayers,
                param,
                SpeechBubbleScale(msg.IsMyLeaders),
                SpeechBubbleOffset(msg.IsMyLeaders),
                msg.IsMyLeaders);

            sequence.Play();
        }

        [Handler]
        private void OnMessage(AllOutAttackCharacterCutInWithDepthMapMessage msg)
        {
            // Same steps as the plain character cut-in, using the depth-map parameter and sequence
            // types.
            lastCutIn = true;

            attackCounterPlayer.KillCurrentAttackCounter();

            AllOutAttackCharacterCutInWithDepthMapParameter param =
                msg.Parameter ?? new AllOutAttackCharacterCutInWithDepthMapParameter(
                    msg.CardName,
                    msg.IsMyLeaders);

            var sequence = new AllOutAttackCharacterCutInSequenceWithDepthMap(
                FrontLayers,
                param,
                SpeechBubbleScale(msg.IsMyLeaders),
                SpeechBubbleOffset(msg.IsMyLeaders),
                msg.IsMyLeaders);

            sequence.Play();
        }

        /// <summary>
        /// Bubble scale from the side's extra key, 1 when unset, applied equally to both axes.
        /// </summary>
        private Vector2 SpeechBubbleScale(bool isMyLeaders)
        {
            const float Default = 1.0F;
            var scale = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.CharacterCutInSpeechBubbleScale, isMyLeaders).GetFloat(Default);
            return new Vector2(scale, scale);
        }

        /// <summary>
        /// X and Y are read from separate keys, each defaulting to 100, so an unset side gives
        /// (100, 100).
        /// </summary>
        private Vector2 SpeechBubbleOffset(bool isMyLeaders)
        {
            const float Default = 100.0F;
            var offsetX = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.CharacterCutInSpeechBubbleOffsetX, isMyLeaders).GetFloat(Default);
            var offsetY = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.CharacterCutInSpeechBubbleOffsetY, isMyLeaders).GetFloat(Default);
            return new Vector2(offsetX, offsetY);
        }

        [Handler]
        private void OnMessage(AllOutAttackPlayFinishSequenceMessage msg)
        {
            // Finish and smash labels share this single option.
            if (!optionModule.GetOption(BattlelineAttackType.UseSmashOnomatopoeic))
            {
                return;
            }

            // A finish that is not perfect shows nothing; a perfect one shows Perfect and KO
            // together with no delay.
            if (msg.IsPerfect)
            {
                AllOutAttackOnomatopoeicPlayer.PlayOnomatopoeic(
                    FrontLayers,
                    AllOutAttackOnomatopoeicType.Perfect,
                    labelDepth: 1000);
                AllOutAttackOnomatopoeicPlayer.PlayOnomatopoeic(
                    FrontLayers,
                    AllOutAttackOnomatopoeicType.KO,
                    labelDepth: 1000);
            }
        }

        [Handler]
        private void OnMessage(AllOutAttackPlaySmashSequenceMessage msg)
        {
            if (!optionModule.GetOption(BattlelineAttackType.UseSmashOnomatopoeic))
            {
                return;
            }

            AllOutAttackOnomatopoeicPlayer.PlayOnomatopoeic(
                    FrontLayers,
                    AllOutAttackOnomatopoeicType.Smash,
                    labelDepth: 1000);
        }

        [Handler]
        private void OnMessage(AllOutAttackEndMessage msg)
        {
            // Debug button and camera roll back first, options are reset unless locked, and HUDs
            // are restored before isOnPresentation is cleared, because ShowHUDs returns early once
            // it is false.
            RollBackDebugButton();
            if (!msg.SuppressCameraRollback)
            {
                // Camera tweens over 0.5 s back to the pose captured at registration; skipped when
                // the message asks to keep the current pose.
                RollBackGameCameraTransform();
            }
            UnlockOptionModule();

            ShowHUDs(0);
            isOnPresentation = false;
        }

        private void RollBackDebugButton()
        {
            if (debugButton != null)
            {
                debugButton.GetComponent<RectTransform>().DOAnchoredMove(debugButtonOriginalPosition, 0.6F);
            }
        }

        private void UnlockOptionModule()
        {
            // Options are reset only when not locked, so a locked choice carries over to the next
            // attack.
            if (!optionModule.LockOption)
            {
                optionModule.Reset();
            }
        }

        private void RollBackGameCameraTransform()
        {
            gameCamera.transform.DOLocalMove(originalCameraPosition, 0.5F);
            gameCamera.transform.DORotate(originalCameraRotation, 0.5F);
        }

        [Handler]
        private void OnMessage(AllOutAttackHideHUDMessage msg)
        {
            // Hides at once, unlike the rising-up handler, which defers the hide by 0.9 s.
            HideHUDs();
        }

        [Handler]
        private void OnMessage(AllOutAttackShowHUDMessage msg)
        {
            ShowHUDs(1);
        }

        private void HideHUDs()
        {
            // Each call slides the debug button a further 500 units up over 0.6 s;
            // RollBackDebugButton returns it to the position recorded at initialize.
            if (!isOnPresentation) { return; }

            if (preservedMyHUDShowState)
            {
                var msgHide = new HideHUDMessage();
                msgHide.IsOpponent = false;
                msgHide.Dispatch();
            }

            if (preservedOpponentHUDShowState)
            {
                var msgHide = new HideHUDMessage();
                msgHide.IsOpponent = true;
                msgHide.Dispatch();
            }
            if (preservedMyHandShowState)
            {
                new HideMyHand().Dispatch();
            }
            if (preservedOpponentHandShowState)
            {
                new OpponentPlayerHandModule.HideHandMessage().Dispatch();
            }

            if (debugButton != null)
            {
                RectTransform debugBtn = debugButton.GetComponent<RectTransform>();
                Vector2 currentPosition = debugBtn.anchoredPosition;
                debugBtn.DOAnchoredMove(currentPosition + new Vector2(0, 500), 0.6f);
            }
        }

        /// <summary>
        /// Defers HideHUDs by startDelay seconds; the isOnPresentation check runs when the callback
        /// fires, not when it is scheduled.
        /// </summary>
        private void HideHUDs(float startDelay)
        {
            IxmeZa.DOVirtualEx.DelayedCallFix(startDelay, () =>
            {
                HideHUDs();
            });
        }

        private void ShowHUDs(float duration)
        {
            // Dispatches show messages for the same preserved parts that HideHUDs hides; the debug
            // button is not moved here.
            if (!isOnPresentation) { return; }

            if (preservedMyHUDShowState)
            {
                var msgShow = new ShowHUDMessage();
                msgShow.IsOpponent = false;
                msgShow.Dispatch();
            }

            if (preservedOpponentHUDShowState)
            {
                var msgShow = new ShowHUDMessage();
                msgShow.IsOpponent = true;
                msgShow.Dispatch();
            }
            if (preservedMyHandShowState)
            {
                new ShowMyHand().Dispatch();
            }
            if (preservedOpponentHandShowState)
            {
                new OpponentPlayerHandModule.ShowHandMessage().Dispatch();
            }
        }

        [Handler]
        private void ShowQuickExitButton(ShowQuickExitButtonMessage msg)
        {
            Duel duel = duelSceneMainModule.Duel;
            // The exit button appears only once the duel has ended and the winner is not the local
            // player; the prefab is loaded from bundle resources and instantiated under UILayers.
            if (!duel.IsDuelEnd || duel.Winner == duel.MyPlayerNo)
            {
                return;
            }

            QuickExitButton button = BundleResources.Load<QuickExitButton>("Prefabs/UI/QuickExitButton");
            UnityEngine.Object.Instantiate(button, UILayers);
        }
    }
}
