/*
 * Plays a character transformation. A start effect and a message naming the card before and after
 * the change are queued together. Once TransformDuration has passed, a status shot with the new
 * attack and HP values is merged in, and the shot lasts until that status shot ends.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Holds the display names of the original character and of the card it turns into, looked up
    /// through the duel's card descriptions.
    /// </summary>
    public class CallHulkbusterArmorTriggerMessage : TriggerPresentationMessageBase
    {
        public string OriginName;
        public string TargetName;
    }

    public class CallHulkbusterArmorTriggerShot : TriggerShotBase
    {
        public CallHulkbusterArmorTriggerShot(Duel duel, TriggerPresentationData trigger, 
            Slot target,
            TransformCharacter transformCharacter) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, From = target});

            messages.Add(duration, 
                new CallHulkbusterArmorTriggerMessage
                {
                    Trigger = trigger, From = target,
                    OriginName = duel.FindCardDesc(transformCharacter.TargetCharacterId).Name,
                    TargetName = duel.FindCardDesc(transformCharacter.TransformCardId).Name
                });

            // The status shot below is merged at this later time, so it follows the transform
            // visuals instead of overlapping them.
            this.duration += trigger.TriggerTiming["TransformDuration"];

            //능력치 변화 적용 : 스테이터스 준다.
            var cardDesc = duel.FindCardDesc(transformCharacter.TransformCardId);
            var statusShot = new TransformCharacterTriggerShot(target, cardDesc, transformCharacter.Attack, transformCharacter.ModifeidAttack, transformCharacter.Hp, transformCharacter.ModifeidHp);
            // Duration becomes the result of Merge, used here as the status shot's end time, so
            // this shot covers the stat display as well.
            this.duration = Merge(statusShot, this.duration);
        }
    }
}
