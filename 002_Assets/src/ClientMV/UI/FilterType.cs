/*
 * Card filter categories, from Cost to Synergy, with Cost as the default.
 */
namespace ClientMV.UI
{
    public enum FilterType
    {
        Cost,
        Rarity,
        Level,
        CardType,
        Ability,
        Season,
        Synergy,
    }
}
