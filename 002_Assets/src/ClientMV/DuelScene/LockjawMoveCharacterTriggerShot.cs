/*
 * Blinks the source, queues a custom effect message for the source at EffectStartTime, and merges
 * a MoveCharacterImmediatelyShot at MoveStartTime, so the move happens at a set point in the
 * presentation rather than being animated.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class LockjawMoveCharacterTriggerShot : TriggerShotBase
    {
        public LockjawMoveCharacterTriggerShot(TriggerPresentationData trigger, Slot from, MoveCharacter moveCharacter, Duel duel) : base(trigger)
        {
            //ターゲット設定
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);

            //エフェクト再生
            TriggerMessage.CreateCustomMessage<LockjawMoveCharacterTriggerMessage>(messages,
                                                                                   Timing["EffectStartTime"],
                                                                                   trigger,
                                                                                   from);

            //相手が目の前のスロットの影響で移動できないために先に移動
            Merge(new MoveCharacterImmediatelyShot(moveCharacter, duel), Timing["MoveStartTime"]);

            // The immediate move is merged at a fixed time, and the duration here still grows by
            // trigger.Duration.
            duration += trigger.Duration;
        }
    }
}
