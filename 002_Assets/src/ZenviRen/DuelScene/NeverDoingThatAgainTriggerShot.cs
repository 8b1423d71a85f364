/*
 * Three shots, one per stage of a single trigger. Each sends a stage message naming the character
 * to move and the destination slot. When a MoveCharacter execution is given, each merges it at
 * CharacterMoveStartTime. The first class also blinks the targets and plays a buff effect. The
 * moved character comes from the move's card ID, or without a move from the first target or from
 * the attack change.
 */
using ZenviRen.Data;
using ZenviRen.Data.DB;
using ZenviRen.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using System.Collections.Generic;

namespace ZenviRen.DuelScene
{
    public class NeverDoingThatAgainTriggerShot : TriggerShotBase
    {
        public NeverDoingThatAgainTriggerShot(ZenviRen.Data.TriggerPresentationData trigger, List<Slot> targets, MoveCharacter moveCharacter, Slot targetSlot, Duel duel) : base(trigger)
        {
            TriggerMessage.PlayBlink(this.messages, this.duration, trigger, null, targets, TargetBlinkType.Hit, false);

            BattlefieldModule gameSystemModule = GameSystem.FindModule<BattlefieldModule>();
            // Without a move, the first target's card picks the character, so targets must then
            // hold at least one slot.
            int cardID = (moveCharacter != null) ? moveCharacter.CardID : targets[0].Character.Card.CardId;
            Character characterByCardId = gameSystemModule.FindCharacter(cardID);

            // CanNextMove is true only when a move execution was passed in.
            this.messages.Add(this.duration, new NeverDoingThatAgainTriggerMessage
            {
                Trigger = trigger,
                CanNextMove = (moveCharacter != null),
                TargetSlot = targetSlot,
                TargetCharacter = characterByCardId
            });

            TriggerMessage.PlayPrefab(this.messages, this.Timing["BuffStartTime"], targets, this.Prefab["Buff"], null, false);

            var timing = this.Timing["CharacterMoveStartTime"];

            if (moveCharacter != null)
            {
                this.Merge(moveCharacter, duel, timing);
            }
            // The extra 0.1 pads past the swap. With CharacterMoveStartTime 0.5 and a swap of 0.4,
            // the shot grows by 1.0.
            this.duration += timing + PresentationDataRepository.Data.Character.CharacterSwapDuration + 0.1f;
        }
    }

    /// <summary>
    /// Works like the shot above but without the blink and buff effect, and sends the first-action
    /// message instead.
    /// </summary>
    public class NeverDoingThatAgainFirstActionTriggerShot : TriggerShotBase
    {
        public NeverDoingThatAgainFirstActionTriggerShot(ZenviRen.Data.TriggerPresentationData trigger, List<Slot> targets, MoveCharacter moveCharacter, Slot targetSlot, Duel duel) : base(trigger)
        {
            BattlefieldModule gameSystemModule = GameSystem.FindModule<BattlefieldModule>();
            int cardID = (moveCharacter != null) ? moveCharacter.CardID : targets[0].Character.Card.CardId;
            Character characterByCardId = gameSystemModule.FindCharacter(cardID);

            this.messages.Add(this.duration, new NeverDoingThatAgainFirstActionTriggerMessage
            {
                Trigger = trigger,
                CanNextMove = (moveCharacter != null),
                TargetSlot = targetSlot,
                TargetCharacter = characterByCardId
            });

            var timing = this.Timing["CharacterMoveStartTime"];

            if (moveCharacter != null)
            {
                this.Merge(moveCharacter, duel, timing);
            }
            this.duration += timing + PresentationDataRepository.Data.Character.CharacterSwapDuration + 0.1f;
        }
    }

    /// <summary>
    /// Second stage: without a move, the character comes from the SetCharacterAtk execution's card
    /// ID instead of a target.
    /// </summary>
    public class NeverDoingThatAgainSecondActionTriggerShot : TriggerShotBase
    {
        public NeverDoingThatAgainSecondActionTriggerShot(TriggerPresentationData trigger, List<Slot> targets, MoveCharacter moveCharacter, SetCharacterAtk setCharacterAtk, Slot targetSlot, Duel duel) : base(trigger)
        {
            BattlefieldModule gameSystemModule = GameSystem.FindModule<BattlefieldModule>();
            int cardID = (moveCharacter != null) ? moveCharacter.CardID : setCharacterAtk.CardId;
            Character characterByCardId = gameSystemModule.FindCharacter(cardID);

            this.messages.Add(this.duration, new NeverDoingThatAgainSecondActionTriggerMessage
            {
                Trigger = trigger,
                CanNextMove = (moveCharacter != null),
                TargetSlot = targetSlot,
                TargetCharacter = characterByCardId
            });

            var timing = this.Timing["CharacterMoveStartTime"];

            if (moveCharacter != null)
            {
                this.Merge(moveCharacter, duel, timing);
            }
            // Adds CharacterMoveStartTime twice, once read directly and once through timing, plus
            // 0.1 and no swap time. A start time of 0.5 gives 1.1.
            this.duration += this.Timing["CharacterMoveStartTime"] + timing + 0.1f;
        }
    }
}
