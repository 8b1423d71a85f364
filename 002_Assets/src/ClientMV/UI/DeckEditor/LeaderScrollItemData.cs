/*
 * Per-row input for LeaderScrollItem: deck type, leader data and click callback.
 */
using System;
using ClientMV.DeckEditor;

namespace ClientMV.UI.DeckEditor
{
	public class LeaderScrollItemData : IScrollItemData
	{
		public DeckType DeckType;
		public Data.LeaderData LeaderData;
		public Action OnSelect;
	}
}
