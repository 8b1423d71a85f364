/*
 * Builds the timed presentation for a set of card triggers. Each class's constructor adds blinks,
 * prefabs, shakes, damage and custom messages to the inherited messages timeline, at offsets read
 * from the trigger's Timing and Prefab tables. It then advances the inherited duration cursor,
 * usually by trigger.Duration. Classes derived from CombatTriggerShotBase also pick combat motion
 * data in GetCombatPresentationData, add per-defender effects in OnHitTiming and return the shot's
 * length from Build. Some shots fold game executions into the timeline through Merge, which
 * returns a time; others spawn a timeline prefab and register a DynamicHandler callback that
 * resumes it when a matching move message or character condition arrives.
 */
using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using Silvervine;
using UnityEngine;
using ClientMV.Presentation;
using ClientMV.Data;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	using EvtaRel;
	using EvtaRel.Duel;
	using EvtaRel.Duel.Execution;

	/// <summary>
	/// Leader-versus-leader combat shot; at each hit it plays the hit leader's pending HP changes
	/// and can add a camera shake that may lengthen the shot.
	/// </summary>
	public class LeaderCombatToLeaderTriggerShot : CombatTriggerShotBase
	{
		Duel duel;
		/// <summary>
		/// Pending HP changes shared with the caller; entries are removed as they are played, so
		/// each one is merged at most once.
		/// </summary>
		List<SetLeaderHp> setLeaderHps;
        /// <summary>
        /// Stays 0 when no shake plays, so Build then compares 0.3 with the trigger duration.
        /// </summary>
        float lastCameraShakeStartTime;
        float cameraShakeDuration = 0.3f;
		
		public LeaderCombatToLeaderTriggerShot(TriggerPresentationData trigger, Slot from, List<Leader> targets, Duel duel, List<SetLeaderHp> setLeaderHps) : base(trigger, from, targets)
		{
			this.duel = duel;
			this.setLeaderHps = setLeaderHps;

			// The constructor schedules the attacker and target blinks itself, just below.
			UseStartBlink = false;
			
			TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);
			TriggerMessage.PlayBlinkLeader(messages, duration, trigger, targets, TargetBlinkType.Hit);
			
			// Moves the cursor past the attack start offset, so later steps begin after it.
			duration += trigger.TriggerTiming["AttackStartTime"];
		}

		protected override CombatPresentationData GetCombatPresentationData()
		{
			return GetData(CombatDataType.Leader);
		}

		protected override void OnHitTiming(float startTime, CombatTargetData defender)
		{
			// sTime is threaded through Merge, so the HP changes for this leader play one after
			// another instead of all at startTime.
			var sTime = startTime;
			var playerNo = defender.GetLeader().PlayerNo;
			// Walks backwards so that RemoveAt does not shift entries not yet visited. For
			// example, with Player2 entries at indices 0 and 2, index 2 is merged and removed
			// first, then index 0, and later hits on that leader find none left.
			for (int i = setLeaderHps.Count - 1; i >= 0; i--)
			{
				var e = setLeaderHps[i];
				if (e.PlayerNo == playerNo)
				{
					sTime = Merge(e, duel, sTime);
					setLeaderHps.RemoveAt(i);
				}
			}

            //カメラシェイク
            if (Timing.GetOrDefault("UseCameraShake").Approximately(1))
            {
                // The Timing value acts as a flag that is on when approximately 1; the start time
                // is kept so that Build can cover the end of the shake.
                lastCameraShakeStartTime = startTime;
                TriggerMessage.PlayCameraShake(messages, startTime, cameraShakeDuration, 0.3f, 60);
            }
        }
		
		public override float Build()
		{
			base.Build();
            // The base result is ignored, and the length is the later of the shake's end and the
            // trigger duration. For example, a shake starting at 1.2 ends at 1.5, so with a 1.0
            // duration Build returns 1.5.
            return Mathf.Max(lastCameraShakeStartTime + cameraShakeDuration, Trigger.Duration);
        }
	}
    
    /// <summary>
    /// Plays a blink and a lens flare on the source, then merges each execution in list order from
    /// RecoverStartTime, each one starting at the time returned by the previous one.
    /// </summary>
    public class MoonGirlSimpleBlink : TriggerShotBase
    {
        public MoonGirlSimpleBlink(TriggerPresentationData trigger, Slot from, Duel duel, List<IExecution> execs) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);
            TriggerMessage.PlayPrefabAt(messages, duration, from, Prefab["LensFlare"], Prefab["Pivot"]);

            var t = trigger.TryGetTriggerTiming("RecoverStartTime");
            foreach (var exec in execs)
            {
                t = Merge(exec, duel, t);
            }
            // Empties the caller's list after merging; the last merged time left in t is not used.
            execs.Clear();
            
            // The cursor grows only by RecoverDuration, whatever the merged executions returned.
            duration += trigger.TryGetTriggerTiming("RecoverDuration");
        }
    }

    /// <summary>
    /// Blinks the source and targets, and spawns the same buff prefab on the source and on every
    /// target at one BuffStartTime; the cursor grows by BuffDuration.
    /// </summary>
    public class MoonGirlRecoverETBTriggerShot : TriggerShotBase
    {
        public MoonGirlRecoverETBTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);
            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], from, Prefab["Buff"]);
            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], targets, Prefab["Buff"]);

            duration += trigger.TryGetTriggerTiming("BuffDuration");
        }
    }
    
    /// <summary>
    /// Targets only blink; the hand prefab plays on the source alone.
    /// </summary>
    public class MarvellRemoveChargeTriggerShot : TriggerShotBase
    {
        public MarvellRemoveChargeTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Hand"]);

            duration += trigger.Duration;
        }
    }
    
    /// <summary>
    /// Combat shot whose hit shakes both attacker and defender with the same settings and plays a
    /// scan prefab on the attacker.
    /// </summary>
    public class ProdigyTriggerShot : CombatTriggerShotBase
    {
        public ProdigyTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger, from, targets, false)
        {
            UseStartBlink = false;
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);

            // The cursor advances only to MoveStartTime; Build reports the full trigger duration
            // instead.
            duration += Timing["MoveStartTime"]; 
        }

        protected override CombatPresentationData GetCombatPresentationData()
        {
            return GetData("Trigger_ProdigyMoveToTarget");
        }

        protected override void OnHitTiming(float startTime, CombatTargetData defender)
        {
            var slot = defender.GetSlot();
            // This local hides the inherited duration field, so the shot's cursor is not changed
            // here.
            var duration = Timing["ShakeDuration"];
            var strength = Timing["ShakeStrength"];
            var vibrato = Timing["ShakeVibrato"];
            TriggerMessage.PlayShake(messages, startTime, From, duration, strength, vibrato);
            TriggerMessage.PlayPrefab(messages, startTime, From, Prefab["Scan"]);
            TriggerMessage.PlayShake(messages, startTime, slot, duration, strength, vibrato);
        }

        public override float Build()
        {
            base.Build();
            // Discards the base result and returns the fixed trigger duration.
            return Trigger.Duration;
        }
    }
    
    /// <summary>
    /// Blinks every target with no source slot and plays the Start prefab on them at the current
    /// cursor.
    /// </summary>
    public class GetWhatYouPaidForStartShot : TriggerShotBase
    {
        public GetWhatYouPaidForStartShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Hit);
            TriggerMessage.PlayPrefab(messages, duration, targets, Prefab["Start"]);

            duration += trigger.Duration;
        }
    }
    
    public class GetWhatYouPaidForTriggerShot : TriggerShotBase
    {
        public GetWhatYouPaidForTriggerShot(TriggerPresentationData trigger, List<Slot> targets, int cardOrder, SetPlayerResourceCount setResource, Duel duel) : base(trigger)
        {
            // The resource change is merged at the current cursor, and its returned time is
            // discarded, so the later steps are not placed after it.
            Merge(setResource, duel, duration);
            
            // Picks one of six timing and prefab variants by card order; for example, cardOrder 7
            // gives 1, and so HitStartTime1, Hit1 and ShotDuration1.
            var orderTiming = cardOrder % 6;
            
            var hitData = trigger.HitData;
            var hp = Timing["HitStartTime" + orderTiming];
            var prefab = Prefab["Hit" + orderTiming];
            
            // The prefab is placed at the cursor, while damage is placed at the variant's
            // HitStartTime value used directly as the time.
            TriggerMessage.PlayPrefab(messages, duration, targets, prefab);
            TriggerMessage.PlayDamaged(messages, hp, targets, hitData);

            duration += Timing["ShotDuration" + orderTiming];
        }
    }
    
    public class VenomSecretWarsTriggerShot : TriggerShotBase
    {
        public VenomSecretWarsTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            // The source blinks with the targets and is then removed from the caller's list (its
            // first occurrence only), so it gets no eat or hit effects.
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);
            targets.Remove(from);

            foreach (var target in targets)
            {
                // Positions are read while the shot is being built and are captured by the
                // callback.
                var startPos = from.transform.position;
                var targetPos = target.transform.position;

                TriggerMessage.PlayPrefab(messages, Timing["EatStartTime"], from, Prefab["Eat"], obj =>
                {
                    // Turns the spawned Eat prefab by the source-to-target angle on the XZ plane,
                    // so each bite faces its own target.
                    var angle = TriggerPrefabHelper.CalculateXZPlaneAngle(startPos, targetPos);
                    TransformSelector.Apply(obj, angle);
                });
                TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], target, Prefab["Hit"]);
                TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], target, Prefab["Particle"]);
            }

            duration += trigger.Duration;
        }
    }

    public class KidLokiLockLibraryTriggerMessage : TriggerPresentationMessageBase
    {
        /// <summary>
        /// Opponent's player number, carried alongside the trigger and source slot.
        /// </summary>
        public PlayerNo OpponentPlayerNo;
    }

    public class KidLokiLockLibraryTriggerShot : TriggerShotBase
    {
        public KidLokiLockLibraryTriggerShot(TriggerPresentationData trigger, Slot from, PlayerNo oppPlayerNo) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);
            // The same Start prefab is spawned twice, at the source's left and right pivots.
            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["Start"], Prefab["LeftPivot"]);
            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["Start"], Prefab["RightPivot"]);
            messages.Add(Timing["ShootStartTime"], new KidLokiLockLibraryTriggerMessage
            {
                Trigger = trigger,
                From = from,
                OpponentPlayerNo = oppPlayerNo
            });

            duration += trigger.Duration;
        }
    }
    
    public class AmericaChavezMoveCharacterTriggerShot : TriggerShotBase
    {

        public AmericaChavezMoveCharacterTriggerShot(TriggerPresentationData trigger, Slot from, MoveCharacter moveCharacter, Duel duel) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);
            // The Move prefab binds track 0 of its director to the character's figure and plays;
            // the handler resumes it when a MoveCharacterMessage for the same card arrives.
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Move"], obj =>
            {
                var character = from.Character;
                // The card ID is captured when the prefab spawns, and the handler matches on it.
                var cardId = character.Card.CardId;
                
                obj.transform.SetAsFirstSibling();

                var helper = obj.GetComponent<PlayableDirectorHelper>();
                helper.SetGenericBinding(0, character.FigureImageTransform.gameObject);
                helper.Play();

                DynamicHandler.SetOneTimeHandler<MoveCharacterMessage>(
                    mMsg => cardId == mMsg.CardID,
                    mMsg =>
                    {
                        helper.Resume();
                    });
            });

            // 移動開始時(Pauseしてる間に移動は完了していてほしい)
            Merge(new MoveCharacterImmediatelyShot(moveCharacter, duel), Timing["MoveStartTime"]);

            // The cursor grows by the trigger duration, not by the length of the merged move shot.
            duration += trigger.Duration;
        }
    }

    public class MaximusBetrayalTriggerShot : TriggerShotBase
    {
        /// <summary>
        /// For each occupied target slot, spawns a Front prefab, attaches it to the character
        /// through AddDespawnObject, and registers a condition callback that resumes its director.
        /// </summary>
        public MaximusBetrayalTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, int conditionId) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Start"]);
            TriggerMessage.PlayPrefab(messages, Timing["BetrayStartTime"], targets, Prefab["Front"], (target, obj) =>
            {
                var character = target.Character;
                if (character == null)
                {
                    return;
                }

                var cardId = character.Card.CardId;
                // If this condition is already registered for the card, the new prefab gets no
                // despawn link and no resume callback.
                if (DynamicHandler.IsRegisteredCharacterCondition(conditionId, cardId))
                {
                    return;
                }

                var helper = obj.GetComponent<PlayableDirectorHelper>();
                character.AddDespawnObject(obj);
                DynamicHandler.SetCharacterCondition(conditionId, cardId, () =>
                {
                    helper.Resume();
                });
            });

            duration += trigger.Duration;
        }
    }
    
    public class GorgonJumpAttackTriggerShot : TriggerShotBase
    {
        public GorgonJumpAttackTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Start"]);
            // At JumpStartTime the source character rises by UpHeight while scaling to Scale;
            // after UpDuration it returns to the position and scale read when the action ran.
            TriggerMessage.PlayAction(messages, Timing["JumpStartTime"], from, slot =>
            {
                if (slot.Character == null)
                {
                    return;
                }

                var tran = slot.Character.transform;
                // Captured before any tween starts, so the return lands on the pre-jump transform.
                var initPos = tran.position;
                var initScale = tran.localScale;

                var seq = DOTween.Sequence();

                seq.AppendCallbackFix(() =>
                {
                    // SetRelative makes UpHeight an offset from the current position, not a world
                    // point.
                    tran.DOMove(Vector3.up * Timing["UpHeight"], Timing["UpDuration"]).SetRelative().SetEase(Easing["UpEasing"]);
                    tran.DOScale(Timing["Scale"], Timing["UpDuration"]).SetEase(Easing["UpEasing"]);
                });

                seq.AppendIntervalFix(Timing["UpDuration"]);

                seq.AppendCallbackFix(() =>
                {
                    tran.DOMove(initPos, Timing["DownDuration"]).SetEase(Easing["DownEasing"]);
                    tran.DOScale(initScale, Timing["DownDuration"]).SetEase(Easing["DownEasing"]);
                });
            });
            TriggerMessage.PlayAction(messages, Timing["SlotShakeStartTime"], targets, slot =>
            {
                const float vibrato = 90;
                // DOShakePosition's fourth argument is randomness, so the constant 90 fills that
                // slot while ShakeVibrato sets the vibrato.
                slot.transform.DOShakePosition(Timing["ShakeDuration"], Timing["ShakeStrength"], (int)Timing["ShakeVibrato"], vibrato);
            });
            // The landing, attack and hit prefabs and the damage all start at HitStartTime.
            TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], from, Prefab["OnLanding"]);
            TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], from, Prefab["StartAttack"]);
            TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], targets, Prefab["Hit"]);
            TriggerMessage.PlayDamaged(messages, Timing["HitStartTime"], targets, trigger.HitData);
            TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], targets, Prefab["Attack"]);
            
            duration += trigger.Duration;
        }
    }

    /// <summary>
    /// Marker message with no fields beyond its base.
    /// </summary>
    public class StarLordAnnihilationConquestTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class StarLordAnnihilationConquestTriggerShot : TriggerShotBase
    {
        public StarLordAnnihilationConquestTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, int sourceCardID, string sourceCardName) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);
            // Scheduled at time 0 of this shot's timeline, not at the cursor.
            TriggerMessage.CreateCustomMessage<StarLordAnnihilationConquestTriggerMessage>(messages, 0, trigger, from, targets);
            
            // The range-attack data comes from the source card's leader combat presentation,
            // looked up by card name, and the message is addressed to the source card ID.
            var cardPresentationData = CardDataRepository.GetCardPresentationData(sourceCardName);

            messages.Add(Timing["AttackActionStartTime"], new CharacterRangeAttackMessage
            {
                CardID = sourceCardID,
                PresentationData = CardDataRepository.GetCombatPresentationData(cardPresentationData.CombatData.CombatLeaderPresName).RangeAttackData,
                TargetPosition = GetTargetPosition(from, targets)
            });

            duration += trigger.Duration;
        }

        /// <summary>
        /// A single target gives its own position. Otherwise the point is one unit behind the
        /// source (-z) if any target has a lower z, else one unit in front. For example, a source
        /// at z 0 with targets at z 2 and -1 gives behindCount 1, so source + (0,0,-1); an empty
        /// list gives the forward point.
        /// </summary>
        public Vector3 GetTargetPosition(Slot from, List<Slot> targets)
        {
            if (targets.Count == 1)
            {
                return targets[0].transform.position;
            }

            var behindCount = 0;
            foreach (var target in targets)
            {
                if (from.transform.position.z > target.transform.position.z)
                {
                    behindCount++;
                }
            }

            return behindCount > 0 ? from.transform.position + Vector3.back : from.transform.position + Vector3.forward;
        }
    }

    public class IronManEndGameTriggerShot : StarLordAnnihilationConquestTriggerShot
    {
        public IronManEndGameTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, int sourceCardID, string sourceCardName) : base(trigger, from, targets, sourceCardID, sourceCardName)
        {
            // After the base timeline, adds scan prefabs on both life gauges at ScanStartTime:
            // MyScan for Player1 and OppScan for Player2.
            TriggerMessage.PlayPrefabUI(messages, Timing["ScanStartTime"], Prefab["MyScan"], position: EffectUIPosition.LifeGauge, targetPlayerNo: PlayerNo.Player1);
            TriggerMessage.PlayPrefabUI(messages, Timing["ScanStartTime"], Prefab["OppScan"], position: EffectUIPosition.LifeGauge, targetPlayerNo: PlayerNo.Player2);
        }
    }

    public class NicoMinoruFireballTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class NicoMinoruFireballTriggerShot : TriggerShotBase
    {
        public NicoMinoruFireballTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);
            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["HandStart"], Prefab["HandPivot"]);
            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["WeaponStart"], Prefab["WeaponPivot"]);
            TriggerMessage.CreateCustomMessage<NicoMinoruFireballTriggerMessage>(messages, Timing["FireStartTime"], trigger, from, targets);

            // Adds one FireDelay for each target after the first; for example, duration 2.0, delay
            // 0.25 and three targets give 2.5.
            duration += trigger.Duration + Timing["FireDelay"] * (targets.Count - 1);
        }
    }

    public class GeneralLukinDebuffTriggerShot : TriggerShotBase
    {
        public GeneralLukinDebuffTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);
            TriggerMessage.PlayGroggy(messages, duration, trigger, from);

            // Shots are staggered by FireDelay. With a start of 0.5, a delay of 0.2 and three
            // targets, they fire at 0.5, 0.7 and 0.9, each with a muzzle flash on the source and
            // damage plus a Hit prefab on its own target.
            var t = Timing["FireStartTime"];
            foreach (var target in targets)
            {
                TriggerMessage.PlayPrefabAt(messages, t, from, Prefab["Muzzle"], Prefab["Pivot"]);
                TriggerMessage.PlayDamaged(messages, t, target, trigger.HitData, Prefab["Hit"]);
                t += Timing["FireDelay"];
            }
            TriggerMessage.PlayPrefab(messages, Timing["DebuffStartTime"], targets, Prefab["Debuff"]);

            // Unlike the fireball shot, the cursor does not grow with the number of targets.
            duration += trigger.Duration;
        }
    }
    
    public class NajaMoveTriggerShot : TriggerShotBase
    {
        public NajaMoveTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);
            // Clears the figure image's material while director track 2 drives the image, and
            // restores it when the director completes.
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Start"], obj =>
            {
                var character = from.Character;
                var image = character.Figure.Image;
                Material mat = image.material;
                image.material = null;
                
                var helper = obj.GetComponent<PlayableDirectorHelper>();
                helper.SetGenericBinding(2, image.gameObject);
                
                helper.AddOnComplete(() =>
                {
                    image.material = mat;
                });
                
                MainTextureTargetContainer.Apply(obj, character, "billboard");

                // The predicate reads the card ID each time a message is checked, and the director
                // resumes on an OnMoveCompleteMessage for this character.
                DynamicHandler.SetOneTimeHandler<OnMoveCompleteMessage>(
                    msg => msg.CardID == character.Card.CardId,
                    msg =>
                    {
                        helper.Resume();
                    });
            });

            duration += trigger.Duration;
        }
    }

    public class OneMillionExplodingSunsTriggerShot : TriggerShotBase
    {
        public OneMillionExplodingSunsTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Hit);
            // With no source slot, plays a front-layer UI effect, a camera shake set entirely from
            // Timing values, and damage with a Hit prefab on every target.
            TriggerMessage.PlayPrefabUI(messages, Timing["EffectStartTime"], Prefab["Start"], position: EffectUIPosition.FrontLayer);
            TriggerMessage.PlayCameraShake(messages, Timing["ShakeStartTime"], Timing["ShakeDuration"], Timing["ShakeStrength"], (int)Timing["ShakeVibrato"]);
            TriggerMessage.PlayDamaged(messages, Timing["HitStartTime"], targets, trigger.HitData, Prefab["Hit"]);

            duration += trigger.Duration;
        }
    }

    public class RouseTheTroopsTriggerShot : TriggerShotBase
    {
        public RouseTheTroopsTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Effect);

            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], targets, Prefab["BuffSlot"]);
            // The second buff prefab gets the slot character's texture through the billboard
            // target, while BuffSlot plays on the slot itself.
            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], targets, Prefab["Buff"], (slot, obj) =>
            {
                MainTextureTargetContainer.Apply(obj, slot.Character, "billboard");
            });

            TriggerMessage.PlayShake(messages, Timing["ShakeStartTime"], targets, Timing["ShakeDuration"], Timing["ShakeStrength"], Timing["ShakeVibrato"]);

            duration += trigger.Duration;
        }
    }

    /// <summary>
    /// Marker message with no fields beyond its base.
    /// </summary>
    public class VishantisOmnipotenceTriggerMessage : TriggerPresentationMessageBase
    {
    }
}
