/*
 * Builds the timed presentation scripts for a duel's card triggers: each shot class turns trigger
 * data, source and target slots into messages keyed by a time offset. Most shots follow the same
 * pattern: they queue a TriggerStartEffect and a trigger-specific message at the current duration,
 * then advance duration by the trigger's configured length. Some shots instead read named entries
 * from TriggerTiming to place messages later or to stretch the total time, and some fold condition
 * executions, cube drops or a nested transform shot into their own timeline through the base
 * class's Merge. BaseMeleeAttackTriggerShot is the exception: it stores its inputs and lays out
 * messages only when Build is called, exposing per-stage hooks for subclasses.
 */
using System;
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    // 닥터 스트레인지
    public class DoctorStrangeShieldStartTriggerMessage : TriggerPresentationMessageBase
    {

    }

    /// <summary>
    /// Queues the shield start presentation, then chains every condition execution after the
    /// trigger's "ShieldStartTime" entry.
    /// </summary>
    public class DoctorStrangeShieldStartTriggerShot : TriggerShotBase
    {
        public DoctorStrangeShieldStartTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets,
            List<ConditionTriggerExecution> ctes, EvtaRel.Duel.Duel duel) : base(trigger)
        {

            // The start effect and the shield message share the same time, so both begin together;
            // the start effect blinks the targets through EffectBlinkList.
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
                EffectBlinkList = targets,
            });

            messages.Add(duration, new DoctorStrangeShieldStartTriggerMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets,
            });

            // Throws KeyNotFoundException if the trigger's timing table lacks "ShieldStartTime",
            // since the indexer is read directly.
            var curDelay = trigger.TriggerTiming["ShieldStartTime"];

            // Each Merge call is given the value returned by the previous one, so the condition
            // executions are placed one after another rather than all at the start time; an empty
            // list merges nothing.
            foreach (var cte in ctes)
                curDelay = Merge(cte, duel, curDelay);


            // Duration grows only by trigger.Duration, independent of how many condition
            // executions were merged above.
            duration += trigger.Duration;
        }
    }

    public class DoctorStrangeShieldMessage : TriggerPresentationMessageBase
    {
        /// <summary>
        /// Carries the condition identifier through to whatever presentation consumes this message.
        /// </summary>
        public int ConditionID;
    }

    public class DoctorStarngeShieldShot : TriggerShotBase
    {
        /// <summary>
        /// Adds a single shield message at the current time and leaves duration unchanged, so
        /// anything merged after this shot starts at the same moment.
        /// </summary>
        public DoctorStarngeShieldShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, int conditionID) : base(trigger)
        {
            messages.Add(duration, new DoctorStrangeShieldMessage
                {
                    From = from,
                    Trigger = trigger,
                    Targets = targets,
                    ConditionID = conditionID
                }
            );
        }
    }

    // 자신 버프
    public class BuffTriggerMessage : TriggerPresentationMessageBase
    {

    }

    public class SelfBuffTriggerShot : TriggerShotBase
    {
        /// <summary>
        /// Presents a buff that the source applies to itself: the buff message's target list is a
        /// new one-element list holding only the source slot.
        /// </summary>
        public SelfBuffTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
        {
            // No blink list is set here, unlike the targeted buff, since the only target is the
            // source itself.
            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                Trigger = trigger,
            });

            messages.Add(duration, new BuffTriggerMessage
            {
                Trigger = trigger,
                Targets = new List<Slot> { from}
            });

            duration += trigger.Duration;
        }
    }

    public class BuffTargetsTriggerShot : TriggerShotBase
    {
        /// <summary>
        /// Same shape as the self buff, but the buff goes to the given targets and the start effect
        /// blinks them through EffectBlinkList.
        /// </summary>
        public BuffTargetsTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                Trigger = trigger,
                EffectBlinkList = targets
            });

            messages.Add(duration, new BuffTriggerMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets
            });

            duration += trigger.Duration;
        }
    }

    // 흰 범 검은 고양이
    public class WhiteTigerAttackTwiceTriggerMessage : TriggerPresentationMessageBase
    {
    }


    public class WhiteTigerAttackTwiceTriggerShot : TriggerShotBase
    {
        /// <summary>
        /// Takes no targets: both messages name only the source, and the timeline advances by the
        /// trigger's own duration.
        /// </summary>
        public WhiteTigerAttackTwiceTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                Trigger = trigger,
            });

            messages.Add(duration, new WhiteTigerAttackTwiceTriggerMessage()
            {
                From = from,
                Trigger = trigger
            });

            duration += trigger.Duration;
        }
    }

    // 밤의 악몽
    public class NightmareDebuffTriggerMessage : TriggerPresentationMessageBase
    {

    }

    public class NightmareDebuffTriggerShot : TriggerShotBase
    {
        /// <summary>
        /// Debuff presentation where the start effect marks the targets through HitBlinkList, the
        /// list used by the other damaging or debuffing shots in this document.
        /// </summary>
        public NightmareDebuffTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets
            });

            messages.Add(duration, new NightmareDebuffTriggerMessage()
            {
                From = from,
                Trigger = trigger,
                Targets = targets
            });

            duration += trigger.Duration;
        }
    }


    // 인챈트레스
    public class EnchantressLeaderHealTriggerMessage : TriggerPresentationMessageBase
    {
        public List<Leader> LeaderTargets;
    }

    public class EnchantressLeaderHealTriggerShot : TriggerShotBase
    {
        /// <summary>
        /// Heals leaders, which are not slots, so a dedicated TriggerStartLeaderEffect carries the
        /// leader blink while the ordinary start effect covers only the source slot.
        /// </summary>
        public EnchantressLeaderHealTriggerShot(TriggerPresentationData trigger, Slot from, List<Leader> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                Trigger = trigger,
            });

            // This leader effect sets no From; the source is already given by the start effect
            // queued at the same time.
            messages.Add(duration, new TriggerStartLeaderEffect
            {
                Trigger = trigger,
                WhiteBlinkList = targets
            });

            messages.Add(duration, new EnchantressLeaderHealTriggerMessage
            {
                From = from,
                Trigger = trigger,
                LeaderTargets = targets
            });

            duration += trigger.Duration;
        }
    }

    // 인도의 창
    public class RadioactiveWarningStartTriggerMessage : TriggerPresentationMessageBase
    {

    }

    public class RadioactiveWarningStartTriggerShot : TriggerShotBase
    {
        /// <summary>
        /// Has no source slot: both messages set only the trigger and targets, so From stays at its
        /// default.
        /// </summary>
        public RadioactiveWarningStartTriggerShot(TriggerPresentationData trigger, List<Slot> targets)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                HitBlinkList = targets,
                Trigger = trigger,
            });

            messages.Add(duration, new RadioactiveWarningStartTriggerMessage()
            {
                Trigger = trigger,
                Targets = targets
            });

            duration += trigger.Duration;
        }
    }

    public class RadioactiveWarningEachTurnTriggerMessage : TriggerPresentationMessageBase
    {

    }

    public class RadioactiveWarningEachTurnTriggerShot : TriggerShotBase
    {
        /// <summary>
        /// Built the same way as the start shot but with its own message type, letting the
        /// presentation distinguish the first warning from the per-turn one.
        /// </summary>
        public RadioactiveWarningEachTurnTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                HitBlinkList = targets,
                Trigger = trigger,
            });

            messages.Add(duration, new RadioactiveWarningEachTurnTriggerMessage()
            {
                Trigger = trigger,
                Targets = targets
            });

            duration += trigger.Duration;
        }
    }

    // 몽환의 밤
    public class MistyNightGatherResourceTriggerShot : TriggerShotBase
    {
        /// <summary>
        /// Resource gain from the source's own side: targets are only blinked through
        /// WhiteBlinkList, and the gather message receives the resource count update instead of the
        /// targets.
        /// </summary>
        public MistyNightGatherResourceTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, SetPlayerResourceCount setResource) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                Trigger = trigger,
                WhiteBlinkList = targets
            });

            messages.Add(duration, new GatherResourceFromMySlot()
            {
                From = from,
                Trigger = trigger,
                SetPlayerResourceCount = setResource
            });

            duration += trigger.Duration;
        }
    }

    // 모래인간

    public class SandManDebuffTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class SandManDebuffTriggerShot : TriggerShotBase
    {
        /// <summary>
        /// Identical in layout to the nightmare debuff shot; only the message type differs, so the
        /// presentation can pick its own visuals.
        /// </summary>
        public SandManDebuffTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets,
            });

            messages.Add(duration, new SandManDebuffTriggerMessage()
            {
                From = from,
                Trigger = trigger,
                Targets = targets
            });

            duration += trigger.Duration;
        }
    }

    // 스마트 미사일
    public class SmartMissileTriggerMessage_Remake : TriggerPresentationMessageBase
    {

    }

    public class SmartMissileTriggerShot_Remake : TriggerShotBase
    {
        /// <summary>
        /// Unlike the fixed-length shots, the total time is assembled from the missile projectile
        /// data and several named TriggerTiming entries.
        /// </summary>
        public SmartMissileTriggerShot_Remake(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
        {
            // Uses the missile projectile's data; its Duration feeds the final length below.
            var projectileData = trigger.ProjectileData.GetData(ProjectileType.Missile, false);
            var triggerTiming = trigger.TriggerTiming;

            // The start effect goes at the current time, before AttackStartTime is added, so the
            // targets blink before the missiles launch.
            messages.Add(duration,
                new TriggerStartEffect { Trigger = trigger, HitBlinkList = targets });

            // Advancing duration here shifts the missile message to AttackStartTime after the
            // start effect.
            duration += triggerTiming["AttackStartTime"];

            messages.Add(duration, new SmartMissileTriggerMessage_Remake()
            {
                Trigger = trigger,
                Targets = targets
            });

            duration += triggerTiming["AfterHitDelay"];
            // Example: with a projectile Duration of 0.6, EachMissileDelay of 0.1 and MissileCount
            // of 5, this adds 0.6 + 0.5 = 1.1 on top of AfterHitDelay, covering the staggered
            // launches plus the last missile's flight.
            duration += projectileData.Duration + (triggerTiming["EachMissileDelay"] * triggerTiming["MissileCount"]);
        }
    }

    // 블랙캣 상대 슬롯 뽑아오기
    public class GatherResourceFromTargetSlots : TriggerPresentationMessageBase
    {
        /// <summary>
        /// Resource count update handed along so the gather presentation can show the new total.
        /// </summary>
        public SetPlayerResourceCount SetPlayerResourceCount;
    }

    public class BlackCatGatherResourceTriggerShot : TriggerShotBase
    {
        /// <summary>
        /// Gathers resources from opponent slots: unlike the misty night shot, the targets go into
        /// the gather message itself and are not blinked by the start effect.
        /// </summary>
        public BlackCatGatherResourceTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, SetPlayerResourceCount setResource) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                Trigger = trigger,
            });

            messages.Add(duration, new GatherResourceFromTargetSlots
            {
                From = from,
                Trigger = trigger,
                Targets = targets,
                SetPlayerResourceCount = setResource
            });

            duration += trigger.Duration;
        }
    }
    
    // 제압 사격
    public class SupressiveFireTriggerMessage : TriggerPresentationMessageBase
    {

    }

    public class SupressiveFireTriggerShot : TriggerShotBase
    {
        /// <summary>
        /// Mirrors the shield start shot: the start and fire messages are queued together, then the
        /// condition executions are chained from the "DebuffStartTime" timing entry.
        /// </summary>
        public SupressiveFireTriggerShot(TriggerPresentationData trigger, List<Slot> targets,
            List<ConditionTriggerExecution> ctes, EvtaRel.Duel.Duel duel) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                Trigger = trigger,
                HitBlinkList = targets
            });


            messages.Add(duration, new SupressiveFireTriggerMessage()
            {
                Trigger = trigger,
                Targets = targets
            });
            
            var curDelay = trigger.TriggerTiming["DebuffStartTime"];

            // Each merge starts where the previous returned; duration is still advanced by
            // trigger.Duration alone below.
            foreach (var cte in ctes)
                curDelay = Merge(cte, duel, curDelay);

            duration += trigger.Duration;
        }
    }
    
    public class SupressiveFireConditionHandlerMessage : TriggerPresentationMessageBase
    {
        public int ConditionID;
    }

    public class SupressiveFireConditionHandlerShot : TriggerShotBase
    {
        /// <summary>
        /// Adds one message at the current time and does not advance duration; only Trigger and
        /// Targets are set on the message.
        /// </summary>
        public SupressiveFireConditionHandlerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new SupressiveFireConditionHandlerMessage
                {
                    Trigger = trigger,
                    Targets = targets
                }
            );
        }
    }
    
    // 윈터솔져
    public class WinterSoldierBoomTriggerMessage_Remake : TriggerPresentationMessageBase
    {
    }

    public class WinterSoldierBoomTriggerShot_Remake : TriggerShotBase
    {
        /// <summary>
        /// Length scales with the target count: trigger.Duration plus EachTargetDelay for every
        /// target.
        /// </summary>
        public WinterSoldierBoomTriggerShot_Remake(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            var timing = trigger.TriggerTiming;

            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets
            });

            // A groggy effect on the source is queued at the same moment as the start effect and
            // the explosion message.
            messages.Add(duration, new TriggerGroggyEffect()
            {
                From = from,
                Trigger = trigger,
            });

            messages.Add(duration, new WinterSoldierBoomTriggerMessage_Remake()
            {
                From = from,
                Targets = targets,
                Trigger = trigger
            });


            // Example: Duration 1.0, EachTargetDelay 0.2 and three targets give 1.0 + 0.6 = 1.6;
            // with no targets only Duration is added.
            duration += trigger.Duration + timing["EachTargetDelay"] * targets.Count;
        }
    }
    
    // 토니스타크
    public class TonyStarkTransformTriggerMessage : TriggerPresentationMessageBase
    {
        public bool IsTransform;
        /// <summary>
        /// Shard count per slot taken from the dropped cubes, so the presentation can show how many
        /// shards each slot gave.
        /// </summary>
        public EnumDictionary<SlotEnum, int> SlotShardCount;
        public string OriginName;
        public string TargetName;
    }
    
    
    public class TonyStarkTransformTriggerShot : TriggerShotBase
    {
        /// <summary>
        /// Convenience overload for the non-transforming case: passing null makes the full
        /// constructor take the resource-only branch.
        /// </summary>
        public TonyStarkTransformTriggerShot(EvtaRel.Duel.Duel duel, TriggerPresentationData trigger, Slot from, List<Slot> targets, List<DropCosmicCube> dropCosmics)
            : this(duel, trigger, from, targets, dropCosmics, null)
        {
        }

        /// <summary>
        /// Consumes dropped cubes, then either finishes with a resource-gain delay or, when a
        /// transform is supplied, extends the timeline and merges a nested transform shot.
        /// </summary>
        public TonyStarkTransformTriggerShot(EvtaRel.Duel.Duel duel, TriggerPresentationData trigger, Slot from, List<Slot> targets, List<DropCosmicCube> dropCosmics
            , TransformCharacter transformCharacter) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            var dictionary = new EnumDictionary<SlotEnum, int>();
            foreach (var drop in dropCosmics)
            {
                // Cube messages are placed at the absolute EffectStartTime, not at the current
                // duration, so they do not move if duration has already advanced.
                messages.Add(timing["EffectStartTime"], new DropCosmicCubeMessage
                {
                    SlotEnum = drop.SlotEnum, 
                    State = EvtaRel.Duel.Execution.DropCosmicCube.CubeState.Consumed,
                    ShardCount = drop.ShardCount, 
                    CreateImmediately = drop.CreateImmediately
                });
                // A later drop for the same SlotEnum overwrites the earlier count, so each slot
                // keeps only its last shard count.
                dictionary[drop.SlotEnum] = drop.ShardCount;
            }


            messages.Add(duration, new TriggerStartEffect()
            {
                Trigger = trigger,
                From = from,
            });


            // A null transformCharacter means no transform; this flag drives both the name fields
            // and the branch below.
            var isTransform = !(transformCharacter == null);
            
            
            messages.Add(duration, new TonyStarkTransformTriggerMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets,
                IsTransform = isTransform,
                SlotShardCount = dictionary,
                OriginName = !isTransform ? string.Empty : duel.FindCardDesc(transformCharacter.TargetCharacterId).Name,
                TargetName = !isTransform ? string.Empty : duel.FindCardDesc(transformCharacter.TransformCardId).Name
            });


            if (isTransform == false)
            {
                // Non-transform path: adds GetResourceDuration and returns before any transform
                // timing or nested shot is built.
                duration += timing["GetResourceDuration"];
                return;
            }
            
            // Example: TransformStartTime 0.5 and TransformDuration 1.2 push duration by 1.7
            // before the transform shot is merged.
            duration += timing["TransformStartTime"] + trigger.TriggerTiming["TransformDuration"];
            var transformCard = duel.FindCardDesc(transformCharacter.TransformCardId);
            var transformShot = new TransformCharacterTriggerShot(from, transformCard, transformCharacter.Attack, transformCharacter.ModifeidAttack, transformCharacter.Hp, transformCharacter.ModifeidHp);
            // The merged transform shot's result replaces duration, so the total length includes
            // the transform presentation.
            duration = Merge(transformShot, duration);
                            
        }
    }


    public class MeteorStrikeTriggerMessage_Remake : TriggerPresentationMessageBase
    {

    }

    public class MeteorStrikeTriggerShot_Remake : TriggerShotBase
    {
        /// <summary>
        /// Plain area hit: targets are blinked through HitBlinkList and the timeline advances by
        /// trigger.Duration.
        /// </summary>
        public MeteorStrikeTriggerShot_Remake(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                Trigger = trigger,
                HitBlinkList = targets
            });

            messages.Add(duration, new MeteorStrikeTriggerMessage_Remake
            {
                Trigger = trigger,
                Targets = targets
            });

            duration += trigger.Duration;
        }
    }


    public class VisionMoveTriggerMessage : TriggerPresentationMessageBase
    {
        public Slot InterSlot;
        public Slot TargetSlot;
    }

    public class TacticalRetrievalTriggerMessage_Remake : TriggerPresentationMessageBase
    {
        public SetPlayerResourceCount SetPlayerResourceCount;

    }


    public class TacticalRetrievalTriggerShot_Remake : TriggerShotBase
    {
        /// <summary>
        /// Merges a cube drop at GetResourceStartTime, shows the retrieval with its resource
        /// update, and schedules a buff on the same targets at BuffStartTime.
        /// </summary>
        public TacticalRetrievalTriggerShot_Remake(TriggerPresentationData trigger, List<Slot> targets, SetPlayerResourceCount setResource,
            Slot centerSlot, DropCosmicCube dropCosmic, EvtaRel.Duel.Duel duel) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            var startTime = timing["GetResourceStartTime"];
            // The value returned by this Merge is discarded, so the cube drop does not change
            // duration here.
            Merge(dropCosmic, duel, startTime);



            messages.Add(duration, new TriggerStartEffect()
            {
                WhiteBlinkList = targets,
                Trigger = trigger,
            });

            // centerSlot is passed as the message's From, while the start effect above has no From
            // set.
            messages.Add(duration, new TacticalRetrievalTriggerMessage_Remake()
            {
                From = centerSlot,
                Targets = targets,
                Trigger = trigger,
                SetPlayerResourceCount = setResource
            });



            // BuffStartTime is used as the time itself rather than added to duration, so the buff
            // is placed relative to the shot's start.
            messages.Add(timing["BuffStartTime"], new BuffTriggerMessage
            {
                Targets = targets,
                Trigger = trigger
            });

            


            duration += trigger.Duration;
        }
    }

    // 과부
    public class BlackWidowDiscardTriggerMessage : TriggerPresentationMessageBase
    {
        public List<int> CardIDList;
    }

    public class BlackWidowDiscardTriggerShot : TriggerShotBase
    {
        /// <summary>
        /// Carries the discarded card IDs instead of target slots, so Targets is left unset on the
        /// message.
        /// </summary>
        public BlackWidowDiscardTriggerShot(TriggerPresentationData trigger, Slot from, List<int> cardIDList) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                Trigger = trigger,
            });

            messages.Add(duration, new BlackWidowDiscardTriggerMessage()
            {
                From = from,
                Trigger = trigger,
                CardIDList = cardIDList
            });

            duration += trigger.Duration;
        }
    }

    // 닥터 둠(Silence
    public class SilenceCharacterTriggerMessage : TriggerPresentationMessageBase
    {
        public int ConditionID;
    }

    public class SilenceCharacterTriggerShot : TriggerShotBase
    {
        /// <summary>
        /// Silences the targets under a condition ID; no start effect is queued, only this message,
        /// before duration advances by trigger.Duration.
        /// </summary>
        public SilenceCharacterTriggerShot(TriggerPresentationData trigger, List<Slot> targets, int conditionID) : base(trigger)
        {
            messages.Add(duration, new SilenceCharacterTriggerMessage
                {
                    Targets = targets, Trigger = trigger, ConditionID = conditionID
                }
            );

            duration += trigger.Duration;
        }
    }
    
    /// <summary>
    /// Melee attack whose messages are built only by Build, not in the constructor, so subclasses
    /// can set the hook delegates and AdditionalPostDelay first.
    /// </summary>
    public class BaseMeleeAttackTriggerShot : TriggerShotBase
    {
        private readonly TriggerPresentationData trigger;
        private readonly Slot from;
        private readonly List<Slot> targets;
        private readonly EvtaRel.Duel.Execution.TriggerExecution triggerExecution;
        private readonly MeleeAttack data;
        /// <summary>
        /// Invoked once with the time at which the start effect is queued, before AttackStartTime
        /// is added.
        /// </summary>
        protected Action<float> OnStart;
        protected Action<Slot, float> OnBackstep; // target slot, delay
        protected Action<Slot, float> OnHit; // target slot, delay
        protected Action<Slot, float> OnReturned; // target slot, delay
        /// <summary>
        /// Extra time appended after the last target's return; zero unless a subclass sets it.
        /// </summary>
        protected float AdditionalPostDelay;
        
        public BaseMeleeAttackTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets,
            EvtaRel.Duel.Execution.TriggerExecution triggerExecution, MeleeAttack data) : base(trigger)
        {
            this.trigger = trigger;
            this.from = from;
            this.targets = targets;
            this.triggerExecution = triggerExecution;
            this.data = data;
        }

        /// <summary>
        /// Build appends to messages and advances duration each time it runs, so calling it twice
        /// would queue the whole attack a second time; it returns the final duration.
        /// </summary>
        public override float Build()
        {
            var triggerTiming = trigger.TriggerTiming;
            
            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                Trigger = trigger,
            });
            OnStart?.Invoke(duration);

            duration += triggerTiming["AttackStartTime"];

            // Targets are attacked strictly one after another: each target's stages add to
            // duration before the next target's message is placed.
            for (var i = 0; i < targets.Count; i++)
            {
                var target = targets[i];
                // The melee message is placed at the moment the backstep begins; TargetSlotEnum is
                // the slot enum cast to int.
                messages.Add(duration, new CharacterMeleeAttackMessage
                {
                    CardID = triggerExecution.SourceCardId,
                    PresentationData = data,
                    TargetSlotEnum = (int) target.SlotEnum
                });
                
                OnBackstep?.Invoke(target, duration);
                // Example: backstep 0.2, advance 0.3 and return 0.25 make each target take 0.75,
                // so two targets add 1.5 after AttackStartTime.
                duration += data.Backstep.BackstepDuration;
                
                duration += data.Advance.AdvanceDuration;
                // OnHit fires after backstep and advance have elapsed, that is at the contact
                // moment.
                OnHit?.Invoke(target, duration);

                duration += data.Return.ReturnDuration;
                OnReturned?.Invoke(target, duration);
            }

            // With an empty target list only AttackStartTime and this post delay are added after
            // the start effect.
            duration += AdditionalPostDelay;
            
            return duration;
        }
    }
    
    // 스콰록
    public class SquirrelGirlSummonSquirrelsTriggerMessage : TriggerPresentationMessageBase
    {
        /// <summary>
        /// Leader to which the summoned squirrels are directed; a Leader rather than a slot.
        /// </summary>
        public Leader TargetLeader;
    }

    public class SquirrelGirlFadeOutTriggerMessage : TriggerPresentationMessageBase
    {
        public Leader TargetLeader;
        /// <summary>
        /// Card ID and name of the card fading out, carried alongside the leader.
        /// </summary>
        public int CardID;
        public string CardName;
    }
}
