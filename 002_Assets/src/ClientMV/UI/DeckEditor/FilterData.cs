/*
 * Lists deck editor filter categories, numbered from zero in declaration order.
 */
using ClientMV.Data;

namespace ClientMV.UI.DeckEditor
{
	public enum FilterType
	{
		Cost = 0,
		Rarity,
		Star,
		Level,
		CardType,
		Synergy,
		Ability,
	}	
}
