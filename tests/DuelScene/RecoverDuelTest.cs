using System.Linq;
using ClientMV;
using ClientMV.DuelScene;
using ClientMV.UI.Modal;
using EvtaRel;
using Melvezo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.DuelScene
{
	// A saved duel that the start scene offers to resume (ResumeDuel.ShowResumeLocalDuelModal, confirmed) is
	// switched to (SwitchToRecoverDuel); the duel scene recovers it with its battlefield initialized as for a new duel.
	[Collection("Engine")]
	public class RecoverDuelTest
	{
		/// <summary>
		/// Confirms every dialogue it is sent, as the player would confirm the resume offer.
		/// </summary>
		private class Offer
		{
			[Handler] private void On(ModalModule.OpenDialogueMessage msg) { msg.OnConfirmAction(); }
		}

		[Fact]
		public void ARecoveredDuelsSceneHasItsBattlefield()
		{
			var seen = new DuelStartTest.Listener();
			var offer = new Offer();
			try
			{
				using (var net = DuelStartTest.StartAIPractice(seen))
				{
					var main = GameSystem.FindModule<DuelSceneMainModule>();
					DuelSnapshot.SaveCurrentDuel(main.Duel, main.DuelSceneParameter);
					// Cleared so the wait below sees the switch into the recovered duel, not the
					// first duel's earlier switch.
					seen.Switched = null;
					GameSystem.RegisterObject(offer);
					// Builds the duel scene when it loads. It is removed in finally so later tests
					// load scenes without it.
					SceneManager.sceneLoaded += DuelStartTest.BuildDuelScene;
					ResumeDuel.ShowResumeLocalDuelModal();
					DuelStartTest.Frames(net, () => seen.Switched?.State == MVStateModule.State.Duel);

					Assert.NotNull(GameSystem.FindModule<BattlefieldModule>().GetSlot(SlotEnum.Slot1));
				}
			}
			finally
			{
				// Taken out so a dialogue in a later test is not confirmed by this object.
				GameSystem.UnregisterObject(offer);
				SceneManager.sceneLoaded -= DuelStartTest.BuildDuelScene;
				// The character prefab left in the shared resource folder would carry into later
				// tests of the collection.
				Resources.Folder.Remove("Prefabs/UI/Character");
				EngineLoop.Quit();
			}
		}

		// The recovered duel's board is redrawn (DuelSnapshot.ApplyJsonDuel's RecoverSnapshot): the characters saved on the
		// battlefield stand on the scene's slots.
		[Fact]
		public void ARecoveredDuelsCharactersStandOnItsBattlefield()
		{
			var seen = new DuelStartTest.Listener();
			var offer = new Offer();
			try
			{
				using (var net = DuelStartTest.StartAIPractice(seen, twoAIs: true))
				{
					var main = GameSystem.FindModule<DuelSceneMainModule>();
					// Waits for characters on the board. With no slots, the saved list would be
					// empty and the wait below would pass at once.
					DuelStartTest.Frames(net, () => main.Duel.Battlefield.GetCharacterSlots().Count > 0);
					DuelSnapshot.SaveCurrentDuel(main.Duel, main.DuelSceneParameter);
					var saved = main.Duel.Battlefield.GetCharacterSlots().Select(s => s.GetCharacter().CardId).ToList();
					GameSystem.Config.SetBool("AutoPVE", false);
					seen.Switched = null;
					GameSystem.RegisterObject(offer);
					SceneManager.sceneLoaded += DuelStartTest.BuildDuelScene;
					ResumeDuel.ShowResumeLocalDuelModal();
					DuelStartTest.Frames(net, () => seen.Switched?.State == MVStateModule.State.Duel);
					var battlefield = GameSystem.FindModule<BattlefieldModule>();
					DuelStartTest.Frames(net, () => saved.All(id => battlefield.FindCharacter(id) != null));
				}
			}
			finally
			{
				GameSystem.UnregisterObject(offer);
				SceneManager.sceneLoaded -= DuelStartTest.BuildDuelScene;
				Resources.Folder.Remove("Prefabs/UI/Character");
				EngineLoop.Quit();
			}
		}

		// A duel played with its observe data kept (the SaveObserveData setting; the scene's ObserveDataModule records each
		// action's executions) is saved for replay (DuelSnapshot.SaveReplayDuel, the debug menu's Save Replay Duel) and
		// replayed as the test menu's Replay Duel(P1) starts it (DuelSnapshot.ReplayJsonDuel): the duel scene plays the
		// recorded actions on its battlefield, whose characters stand again.
		[Fact]
		public void AReplayedDuelsActionsArePlayedOnItsBattlefield()
		{
			var seen = new DuelStartTest.Listener();
			try
			{
				using (var net = DuelStartTest.StartAIPractice(seen, twoAIs: true, saveObserveData: true))
				{
					var main = GameSystem.FindModule<DuelSceneMainModule>();
					DuelStartTest.Frames(net, () => main.Duel.Battlefield.GetCharacterSlots().Count > 0);
					DuelSnapshot.SaveReplayDuel(main.DuelSceneParameter);
					var saved = main.Duel.Battlefield.GetCharacterSlots().Select(s => s.GetCharacter().CardId).ToList();
					seen.Switched = null;
					SceneManager.sceneLoaded += DuelStartTest.BuildDuelScene;
					DuelSnapshot.ReplayJsonDuel(PlayerNo.Player1);
					DuelStartTest.Frames(net, () => seen.Switched?.State == MVStateModule.State.Duel);
					var battlefield = GameSystem.FindModule<BattlefieldModule>();
					DuelStartTest.Frames(net, () => saved.All(id => battlefield.FindCharacter(id) != null));

					// A replay must run through the observer duel module. Its board must hold the
					// saved card ids in the same slot order.
					var replay = Assert.IsType<ObserverDuelModule>(GameSystem.FindModule<DuelModule>()).Duel;
					Assert.Equal(saved, replay.Battlefield.GetCharacterSlots().Select(s => s.GetCharacter().CardId));
				}
			}
			finally
			{
				SceneManager.sceneLoaded -= DuelStartTest.BuildDuelScene;
				Resources.Folder.Remove("Prefabs/UI/Character");
				EngineLoop.Quit();
			}
		}
	}
}
