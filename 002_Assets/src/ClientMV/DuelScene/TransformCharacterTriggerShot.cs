/*
 * Applies a character transformation on the timeline without trigger data. Three messages at one
 * start time swap the card shown in the slot, clear its exhausted gradient, and show floating
 * bonuses.
 */
namespace ClientMV.DuelScene
{
    public class TransformCharacterTriggerShot : ClientMV.Presentation.PresentationShotBase
    {
        public TransformCharacterTriggerShot(Slot from, EvtaRel.CardDesc cardDesc, int attack, int modifiedAttack, int hp, int modifiedHp)
        {
            // Base attack and HP go to the transform message, while the modified values become the
            // floating power and life bonuses.
            messages.Add(duration, new TransformCharacterTriggerMessage
            {
                From = from,
                CardDesc = cardDesc,
                Attack = attack,
                Hp = hp
            });
            messages.Add(duration, new Presentation.SetCharacterGradientMessage
            {
                CardID = cardDesc.CardId,
                GradientType = Character.GradientType.Exhausted,
                IsTurnOn = false
            });
            messages.Add(duration, new Presentation.ShowCharacterFloatingMessage
            {
                CardID = cardDesc.CardId,
                LifeBonus = modifiedHp,
                PowerBonus = modifiedAttack
            });
            duration += 0.1f;
        }
    }
}
