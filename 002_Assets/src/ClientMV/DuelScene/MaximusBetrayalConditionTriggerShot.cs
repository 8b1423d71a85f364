/*
 * Spawns the "Front" prefab on every target at the current time. For each card not yet registered
 * under this condition id, it registers a callback that resumes that prefab's timeline when the
 * condition fires. No time is added to the shot.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// マクシマス的 裏切り状態開始トリガーショット
    /// </summary>
    public class MaximusBetrayalConditionTriggerShot : TriggerShotBase
    {
        public MaximusBetrayalConditionTriggerShot(TriggerPresentationData trigger, List<Slot> targets, int conditionId)
            : base(trigger)
        {
            TriggerMessage.PlayPrefab(messages, duration, targets, Prefab["Front"], (target, obj) =>
            {
                var character = target.Character;
                // On an empty slot the prefab still spawns but gets no resume callback.
                if (character == null)
                {
                    return;
                }

                var cid = character.Card.CardId;

                //1枚目の判定のみ
                if (!DynamicHandler.IsRegisteredCharacterCondition(conditionId, cid))
                {
                    // A later prefab for an already registered id and card gets no callback from
                    // here; only the first one is resumed.
                    var helper = obj.GetComponent<PlayableDirectorHelper>();

                    DynamicHandler.SetCharacterCondition(conditionId, cid, () =>
                    {
                        helper.Resume();
                    });
                }
            });
        }
    }
}
