/*
 * Lists the actions a roguelike event popup can carry: adding or trading a card, healing, or
 * taking damage.
 */
namespace ClientMV.Data
{
    public enum RoguelikeEventPopupActionType
    {
        AddCard,
        TradeCard,
        Heal,
        Damage,
    }
}
