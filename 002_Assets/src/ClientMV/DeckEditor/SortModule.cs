/*
 * Enumerates the deck editor's card sort keys, ending with a None value.
 */
namespace ClientMV.DeckEditor
{
	public enum SortType
	{
		Name,
		Level,
		Rarity,
		Star,
		Cost,
		Atk,
		Hp,
		GetTime,
		Upradeable,
		None
	}
}
