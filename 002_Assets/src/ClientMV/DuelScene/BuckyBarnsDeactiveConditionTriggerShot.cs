/*
 * Reverses the add-condition presentation. A ScanDown prefab bound to the character's texture
 * plays at ScanDownStartTime. At FadeEffectStartTime a BuckyBarnsDeactivateMessage with the card
 * and condition IDs is queued, which the handlers from BuckyBarnsAddConditionTriggerShot filter
 * on. No blink is queued here.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using DG.Tweening;
using EvtaRel.Duel;
using System.Linq;
using Melvezo;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class BuckyBarnsDeactiveConditionTriggerShot : TriggerShotBase
    {
        public BuckyBarnsDeactiveConditionTriggerShot(TriggerPresentationData trigger, Slot from, int cardId, int conditionId) : base(trigger)
        {
            //スキャンダウン演出再生
            TriggerMessage.PlayPrefab(messages,
                                      Timing["ScanDownStartTime"],
                                      from,
                                      Prefab["ScanDown"],
                                      (obj) =>
                                      {
                                         MainTextureTargetContainer.Apply(obj, from.Character, "billboard");
                                      });

            //バッキーマーク削除メッセージ送信
            messages.Add(Timing["FadeEffectStartTime"], new BuckyBarnsDeactivateMessage()
            {
                CardID = cardId,
                ConditionID = conditionId,
            });

            // The length comes from the DeactiveDuration timing entry, not from trigger.Duration.
            duration += Timing["DeactiveDuration"];
        }
    }
}
