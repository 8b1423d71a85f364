/*
 * On registration, sends the standby screen the Elimination deck, its validity under Elimination
 * rules and deck selection turned off. The screen's deck-edit request opens the deck editor for
 * the Elimination deck type. Its start request is forwarded as EliminationModule's StartDuelCall.
 */
namespace ClientMV.DuelScene
{
	using ClientMV.Protocol;
	using ClientMV.UI.Rank;
	using Melvezo;

	public class EliminationSceneModule : Module
	{
		[Injection]
		private DeckModule deckModule = null;

		public override void OnRegistered()
		{
			deckModule.InitCurrentDeck(DeckEditor.DeckType.Default);

			var defaultDeck = deckModule.GetDeckInfo(DeckEditor.DeckType.Elimination);
			new RankStandByUI.InitializeDeck
			{
				UseSelectButton = false,
				IsValidDeck = DeckValidHelper.IsValid(defaultDeck.Cards, DeckEditor.DeckType.Elimination),
				DeckType = DeckEditor.DeckType.Elimination,
				DeckInfo = defaultDeck
			}.Dispatch();
		}

		[Handler]
		private void OnHandle(RankStandByUI.GoDeckEditor msg)
		{
			new MVStateModule.SwitchToContentsDeckEditor()
			{
				DeckType = DeckEditor.DeckType.Elimination,
			}.Dispatch();   
		}

		[Handler]
		private void OnHandle(RankStandByUI.StartDuel msg)
		{
			StartEliminationDuel();
		}

		private void StartEliminationDuel()
		{
			new EliminationModule.StartDuelCall().Dispatch();
		}
	}
}
