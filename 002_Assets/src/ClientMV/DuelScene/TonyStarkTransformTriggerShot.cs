/*
 * Shows consumed cubes, the start effect and TonyStarkTransformTriggerMessage. Only when a
 * TransformCharacter execution is given does it merge a TransformCharacterTriggerShot afterwards.
 * Without one, the shot ends GetResourceDuration after the messages.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class TonyStarkTransformTriggerShot : TriggerShotBase
    {
        public TonyStarkTransformTriggerShot(Duel duel, TriggerPresentationData trigger, Slot from, List<Slot> targets, List<DropCosmicCube> dropCosmics, TransformCharacter transformCharacter) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            // Each drop is queued as consumed at EffectStartTime, independent of the running time.
            // Its shard count is recorded per slot, and a later drop for the same slot overwrites
            // an earlier one.
            var slotShards = new EnumDictionary<SlotEnum, int>();
            foreach (var dropCosmic in dropCosmics)
            {
                messages.Add(timing["EffectStartTime"], new DropCosmicCubeMessage()
                {
                    SlotEnum = dropCosmic.SlotEnum,
                    State = DropCosmicCube.CubeState.Consumed,
                    ShardCount = dropCosmic.ShardCount,
                    CreateImmediately = dropCosmic.CreateImmediately
                });

                slotShards[dropCosmic.SlotEnum] = dropCosmic.ShardCount;
            }

            messages.Add(duration, new TriggerStartEffect() { Trigger = trigger, From = from});

            // A null transformCharacter means no transform. The origin and target names then stay
            // empty strings, and FindCardDesc is not called.
            bool isTransform = (transformCharacter != null);

            messages.Add(duration, new TonyStarkTransformTriggerMessage()
            {
                From = from,
                Trigger = trigger,
                Targets = targets,
                IsTransform = isTransform,
                SlotShardCount = slotShards,
                OriginName = isTransform ? duel.FindCardDesc(transformCharacter.TargetCharacterId).Name : "",
                TargetName = isTransform ? duel.FindCardDesc(transformCharacter.TransformCardId).Name : "",
            });
            if (isTransform == false)
            {
                duration = duration + timing["GetResourceDuration"];
                return;
            }

            // With a transform, the merged shot starts after TransformStartTime +
            // TransformDuration. For example, 0.5 + 1.2 starts it 1.7 later, and Merge's result
            // becomes the new running time.
            duration = duration + timing["TransformStartTime"] + trigger.TriggerTiming["TransformDuration"];

            var cardDesc = duel.FindCardDesc(transformCharacter.TransformCardId);

            var trigger_transform = new TransformCharacterTriggerShot(from, cardDesc, transformCharacter.Attack, transformCharacter.ModifeidAttack, transformCharacter.Hp, transformCharacter.ModifeidHp);
            duration = Merge(trigger_transform, duration);

        }
    }
}
