/*
 * Plays a character-move trigger. The source slot blinks, and at "EffectStartTime" a move effect
 * prefab appears whose timeline is bound to the character's figure transform. That timeline is
 * played, then resumed by a one-time handler when a MoveCharacterMessage for the same card
 * arrives. An immediate-move shot is merged in at "MoveStartTime", and the shot's length then
 * grows by the trigger's duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// アメリカ・チャベス用 キャラクターの移動成功時のトリガーショット
    /// </summary>
    public class AmericaChavezMoveCharacterTriggerShot : TriggerShotBase
    {
        public AmericaChavezMoveCharacterTriggerShot(TriggerPresentationData trigger, Slot from, MoveCharacter moveCharacter, Duel duel)
            : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Move"], (obj) =>
            {
                var character = from.Character;
                // The card id is read once, when the prefab spawns, so the handler below matches
                // the card that was in the slot at that moment.
                var cardId = character.Card.CardId;

                // Moves the effect to the front of its parent's child order.
                obj.transform.SetAsFirstSibling();

                var helper = obj.GetComponent<PlayableDirectorHelper>();
                helper.SetGenericBinding(BindingName.Transform, character.FigureImageTransform.gameObject);//キャラアイコンのトランスフォームをセット
                helper.Play();

                // Messages for other cards fail the predicate and leave the handler waiting; it
                // runs at most once.
                DynamicHandler.SetOneTimeHandler((MoveCharacterMessage mMsg) => { return cardId == mMsg.CardID; }, (mMsg) =>
                {
                    helper.Resume();
                });
            });

            Merge(new MoveCharacterImmediatelyShot(moveCharacter, duel), Timing["MoveStartTime"]);

            //可変尺
            duration += trigger.Duration;
        }
    }
}
