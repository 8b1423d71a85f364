/*
 * Plays the add-condition presentation on one slot and leaves two prefabs waiting for a matching
 * removal. After a blink, a ScanUp prefab bound to the character's texture plays at ScanStartTime,
 * and Front and Rear prefabs start at their own times. Each of those two registers a one-time
 * handler for BuckyBarnsDeactivateMessage, filtered on both card ID and condition ID, that resumes
 * its PlayableDirectorHelper. BuckyBarnsDeactiveConditionTriggerShot queues that message with the
 * same two IDs, which is what pairs the two shots.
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
    public class BuckyBarnsAddConditionTriggerShot : TriggerShotBase
    {
        public BuckyBarnsAddConditionTriggerShot(TriggerPresentationData trigger, Slot from, int cardId, int conditionId) : base(trigger)
        {
            //ターゲット設定
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);

            //スキャン演出再生
            TriggerMessage.PlayPrefab(messages,
                                      Timing["ScanStartTime"],
                                      from,
                                      Prefab["ScanUp"],
                                      (obj) =>
                                      {
                                         MainTextureTargetContainer.Apply(obj, from.Character, "billboard");
                                      });

            // The front handler is registered inside the spawn callback, so it exists only once
            // the prefab has been created at FrontStartTime, not when the shot is built.
            TriggerMessage.PlayPrefab(messages,
                                        Timing["FrontStartTime"],
                                        from,
                                        Prefab["Front"],
                                        (obj) =>
                                        {
                                            // The helper is captured before the handler is
                                            // registered, so the handler resumes this particular
                                            // front instance.
                                            var helper = obj.GetComponent<PlayableDirectorHelper>();
                                            //バッキーマークを削除するメッセージ受信
                                            DynamicHandler.SetOneTimeHandler<BuckyBarnsDeactivateMessage>((msg) =>
                                                                                                                msg.CardID == cardId 
                                                                                                                && msg.ConditionID == conditionId, 
                                            (msg) => 
                                            {
                                                // The filter needs both IDs to match; a message for
                                                // the same card with another condition ID does not
                                                // run this resume.
                                                helper.Resume();
                                            });
                                        });

            // The rear prefab repeats the front's setup with its own helper and handler, and it is
            // also moved to the first sibling position.
            TriggerMessage.PlayPrefab(messages,
                                        Timing["RearStartTime"],
                                        from,
                                        Prefab["Rear"],
                                        (obj) =>
                                        {
                                            //背面演出はキャラクターより後ろに追加させる
                                            obj.transform.SetAsFirstSibling();

                                            // Each prefab gets its own handler because each one
                                            // has its own helper to resume.
                                            var helper = obj.GetComponent<PlayableDirectorHelper>();
                                            //バッキーマークを削除するメッセージ受信
                                            DynamicHandler.SetOneTimeHandler<BuckyBarnsDeactivateMessage>((msg) =>
                                                                                                                msg.CardID == cardId 
                                                                                                                && msg.ConditionID == conditionId, 
                                            (msg) => 
                                            {
                                                helper.Resume();
                                            });
                                        });

            // The length uses AddDuration rather than trigger.Duration, and the wait for the
            // deactivate message is not counted in it.
            duration += Timing["AddDuration"];
        }
    }
}
