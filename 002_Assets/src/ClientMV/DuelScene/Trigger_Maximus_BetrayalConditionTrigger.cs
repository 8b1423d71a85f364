/*
 * For each target slot, plays the Front prefab. If the slot holds a character whose card has no
 * handler yet for the given condition id, it registers one that resumes that prefab's director.
 * The shot's duration is left unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Melvezo;
using ClientMV;
using ClientMV.Data;
using ClientMV.Message;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class MaximusBetrayalConditionTriggerShot : TriggerShotBase
    {
        public MaximusBetrayalConditionTriggerShot(TriggerPresentationData trigger, List<Slot> targets, int conditionId) : base(trigger)
        {
            TriggerMessage.PlayPrefab(messages, duration, targets, Prefab["Front"], (target, obj) =>
            {
                var character = target.Character;
                // Empty slots still play the prefab but register nothing.
                if (character == null)
                    return;
                
                var cardId = character.Card.CardId;
                // The check prevents a second registration for the same condition and card, so
                // only the first prefab's helper gets resumed.
                if(!DynamicHandler.IsRegisteredCharacterCondition(conditionId, cardId))
                {
                    var helper = obj.GetComponent<PlayableDirectorHelper>();
                    DynamicHandler.SetCharacterCondition(conditionId, cardId, () =>
                    {
                        helper.Resume();
                    });
                }
            });
        }
    }
}
