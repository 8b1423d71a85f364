/*
 * Clears an area condition. Each character on the battlefield first gets an attack message
 * carrying the attack it reports now. A removal message for the condition ID follows, and all of
 * them share one duration.
 */
using EvtaRel.Duel;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class RemoveAreaConditionShot : PresentationShotBase {
        /// <summary>
        /// 場のプレイヤー効果状態を解除する
        /// </summary>
        public RemoveAreaConditionShot(Duel duel, int conditionID) : base() {

            // 場にある全部のキャラクターを処理
            duel.Battlefield.ForEachCharacter((slot, character) => {
                messages.Add(duration, new SetCharacterAttackMessage {
                        CardID = character.CardId,
                        Attack = character.GetAttack()
                });
            });
             
            messages.Add(duration, new RemoveArenaConditionMessage {
                ConditionID = conditionID
            });
        }
    }
}
