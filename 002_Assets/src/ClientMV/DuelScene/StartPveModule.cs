/*
 * Prepares and restores the duel scene's look for each single-player mode, reaching
 * DuelSceneMainModule, BattlefieldModule and SoundModule through GameSystem.FindModule. Each mode
 * has a Setup method for a fresh start and most have a Recover method for resuming. The stage-data
 * paths follow the same order: start the playlist, swap the background and call RenderNow, then
 * set the visibility of leaders, HUD and battlefield. Several Setup methods hide both leaders, the
 * HUD and the battlefield. The Recover methods leave those alone, except for the infinity pair,
 * and finish with RecoverMessage on the DuelSceneParameter they are given.
 */
using Melvezo;
using DG.Tweening;
using ClientMV.Data;
using ClientMV.UI;
using ClientMV.Sound;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	internal class StartPVEModule : Module
	{
		public void SetupCampaign(CampaignStageData stageData)
		{
			var duelSceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();
			var battlefield = GameSystem.FindModule<BattlefieldModule>();

			// Only stage ID 100000 starts a playlist here. Other campaign stages get no playlist
			// call from this method, while every other method in this class starts one.
			if(stageData.ID == 100000)
			{
				SoundModule.PlayMainDuelPlaylist(stageData.PlaylistName, true);
			}

			duelSceneMainModule.Background.ChangeBackground(stageData.BattlefieldImage);
			// RenderNow follows ChangeBackground in every stage-data method. The AI practice
			// methods change the background without it.
			duelSceneMainModule.Background.RenderNow();
			// The black overlay is applied after rendering and only when the stage data asks for
			// it.
			if(stageData.UseBlackOverlay)
			{
				duelSceneMainModule.Background.CoverOverlay();
			}
			ComponentExtMethod.SetActive(battlefield.MyLeader, false);
			ComponentExtMethod.SetActive(battlefield.OpponentLeader, false);

			// HideDirectHUD is called with both flag values, so neither variant is left showing.
			// The other Setup methods make the same two calls in the opposite order.
			duelSceneMainModule.HideDirectHUD(true);
			duelSceneMainModule.HideDirectHUD(false);

			// Unlike the other Setup methods, the campaign keeps the battlefield and passes the
			// stage number to Battlefield.SetupCampaign instead of calling Battlefield.Hide.
			duelSceneMainModule.Battlefield.SetupCampaign(stageData.Number);
		}

		/// <summary>
		/// Unlike SetupCampaign, this always starts the playlist and leaves the leaders, HUD and
		/// overlay untouched. Battlefield.RecoverCampaign runs before RecoverMessage.
		/// </summary>
		public void RecoverCampaign(CampaignStageData stageData, DuelSceneParameter duelSceneParameter)
		{
			var duelSceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();
			SoundModule.PlayMainDuelPlaylist(stageData.PlaylistName, true);

			duelSceneMainModule.Background.ChangeBackground(stageData.BattlefieldImage);
			duelSceneMainModule.Background.RenderNow();

			duelSceneMainModule.Battlefield.RecoverCampaign(stageData.Number);
			duelSceneParameter.RecoverMessage();
		}


		/// <summary>
		/// Same steps as SetupSpecialMission and SetUpBlitzPVEScenario: playlist, background, both
		/// leaders off, both HUD variants hidden, battlefield hidden.
		/// </summary>
		public void SetupOriginalStory(EventModeStageData stageData)
		{
			var duelSceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();
			var battlefield = GameSystem.FindModule<BattlefieldModule>();

			SoundModule.PlayMainDuelPlaylist(stageData.PlaylistName, true);

			duelSceneMainModule.Background.ChangeBackground(stageData.BattlefieldImage);
			duelSceneMainModule.Background.RenderNow();

			ComponentExtMethod.SetActive(battlefield.MyLeader, false);
			ComponentExtMethod.SetActive(battlefield.OpponentLeader, false);

			duelSceneMainModule.HideDirectHUD(false);
			duelSceneMainModule.HideDirectHUD(true);
			duelSceneMainModule.Battlefield.Hide();
		}

		/// <summary>
		/// Restores only the playlist and background before RecoverMessage. Leader, HUD and
		/// battlefield visibility are not set here.
		/// </summary>
		public void RecoverOriginalStory(EventModeStageData stageData, DuelSceneParameter duelSceneParameter)
		{
			var duelSceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();
			SoundModule.PlayMainDuelPlaylist(stageData.PlaylistName, true);

			duelSceneMainModule.Background.ChangeBackground(stageData.BattlefieldImage);
			duelSceneMainModule.Background.RenderNow();
			
			duelSceneParameter.RecoverMessage();
		}

		public void SetupSpecialMission(SpecialMissionData smData)
		{
			var duelSceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();
			var battlefield = GameSystem.FindModule<BattlefieldModule>();

			SoundModule.PlayMainDuelPlaylist(smData.PlaylistName, true);

			duelSceneMainModule.Background.ChangeBackground(smData.BattlefieldImage);
			duelSceneMainModule.Background.RenderNow();

			ComponentExtMethod.SetActive(battlefield.MyLeader, false);
			ComponentExtMethod.SetActive(battlefield.OpponentLeader, false);

			duelSceneMainModule.HideDirectHUD(false);
			duelSceneMainModule.HideDirectHUD(true);
			duelSceneMainModule.Battlefield.Hide();
		}


		/// <summary>
		/// Same steps as RecoverOriginalStory, with the playlist and background taken from the
		/// special mission data.
		/// </summary>
		public void RecoverSpecialMission(SpecialMissionData smData, EvtaRel.PlayerNo oppoenntPlayerNo, DuelSceneParameter smDuelSceneParameter)
		{
			var duelSceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();
			SoundModule.PlayMainDuelPlaylist(smData.PlaylistName, true);

			duelSceneMainModule.Background.ChangeBackground(smData.BattlefieldImage);
			duelSceneMainModule.Background.RenderNow();

			smDuelSceneParameter.RecoverMessage();
		}


		/// <summary>
		/// With no stage data, PlayAnyMainDuelPlaylist chooses the music. The background changes
		/// only when the parameter names an image; with a null or empty name it is left as is, and
		/// RenderNow is not called.
		/// </summary>
		public void SetupAiPractice(DuelSceneParameter dsParam)
		{
			var duelSceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();
			
			SoundModule.PlayAnyMainDuelPlaylist();

			if(!dsParam.BattlefieldImage.IsNullOrEmpty())
			{
				duelSceneMainModule.Background.ChangeBackground(dsParam.BattlefieldImage);
			}
		}

		/// <summary>
		/// Same steps as SetupAiPractice. No RecoverMessage call is made on this path.
		/// </summary>
		public void RecoverAiPractice(DuelSceneParameter dsParam)
		{
			var duelSceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();
			
			SoundModule.PlayAnyMainDuelPlaylist();

			if(!dsParam.BattlefieldImage.IsNullOrEmpty())
			{
				duelSceneMainModule.Background.ChangeBackground(dsParam.BattlefieldImage);
			}
		}

		public void SetupInfinity(InfinityStageData stageData)
		{
			var duelSceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();
			var battlefield = GameSystem.FindModule<BattlefieldModule>();

			// Dialogues are loaded from the stage data before the music starts, and
			// RecoverInfinity reloads them the same way. This is the only playlist call here that
			// passes false.
			duelSceneMainModule.Duel.Dialogues = InfinityScenarioHelper.LoadDialogues(stageData);
			SoundModule.PlayMainDuelPlaylist(stageData.PlaylistName, false);

			duelSceneMainModule.Background.ChangeBackground(stageData.BattlefieldImage);
			duelSceneMainModule.Background.RenderNow();

			// The leader info button shows unless the opponent life is exactly 99999.
			// RecoverInfinity tests the same value.
			duelSceneMainModule.ShowMyLeaderInfoButton.SetActive(stageData.OpponentLife != 99999);
			// Seeds the local player's HUD with that player's current HP from the duel, with 0 as
			// the second argument.
			duelSceneMainModule.MyPlayerHUD.SetValue(duelSceneMainModule.Duel.GetPlayer(duelSceneMainModule.MyPlayerNo).HP, 0);
			duelSceneMainModule.HideDirectHUD(true);
			// Only the opponent's figure image is hidden here, not the whole leader object as in
			// the other Setup methods.
			ComponentExtMethod.SetActive(battlefield.OpponentLeader.FigureImage, false);

			// With an intro script, my figure, the other HUD variant and the battlefield are
			// hidden as well. Without one, the HUD and battlefield are shown straight away.
			if(!stageData.IntroScript.IsNullOrEmpty())
			{
				ComponentExtMethod.SetActive(battlefield.MyLeader.FigureImage, false);
				duelSceneMainModule.HideDirectHUD(false);
				duelSceneMainModule.Battlefield.Hide();
			}
			else
			{
				duelSceneMainModule.ShowHUD(true, true, false);
				duelSceneMainModule.ShowBattlefield(null);
			}
		}

		public void RecoverInfinity(InfinityStageData stageData, DuelSceneParameter duelSceneParameter)
		{
			var duelSceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();

			duelSceneMainModule.Duel.Dialogues = InfinityScenarioHelper.LoadDialogues(stageData);
			SoundModule.PlayMainDuelPlaylist(stageData.PlaylistName, true);
			duelSceneMainModule.HideDirectHUD(true);

			duelSceneMainModule.Background.ChangeBackground(stageData.BattlefieldImage);
			duelSceneMainModule.Background.RenderNow();

			// For example, OpponentLife 99999 makes this true. That hides the info button and the
			// opponent figure and passes true as ShowHUD's second argument. Any other life shows
			// both and passes false.
			bool unlimitedOpponent = stageData.OpponentLife == 99999;
			duelSceneMainModule.ShowMyLeaderInfoButton.SetActive(!unlimitedOpponent);
			duelSceneMainModule.ShowHUD(true, unlimitedOpponent, false);
			ComponentExtMethod.SetActive(duelSceneMainModule.Battlefield.OpponentLeader.FigureImage, !unlimitedOpponent);

			// RecoverMessage runs before the objective messages are dispatched.
			duelSceneParameter.RecoverMessage();

			// The stage number is zero-padded to two digits, so stage 7 shows "07" and stage 123
			// shows "123".
			new SetObjectiveControllerMessage
			{
				Type = EvtaRel.ObjectiveControllerType.StageNumber,
				Text = $"{stageData.Number:D2}",
				IsShow = true,
			}.Dispatch(null);

			// The mission message is sent only when the duel has a non-empty objective
			// description.
			if(!duelSceneMainModule.Duel.ObjectiveDesc.IsNullOrEmpty())
			{
				new SetObjectiveControllerMessage
				{
					Type = EvtaRel.ObjectiveControllerType.Mission,
					Text = duelSceneMainModule.Duel.ObjectiveDesc,
					IsShow = true,
				}.Dispatch(null);
			}
		}

		public void SetUpBlitzPVEScenario(BlitzModeStageData stageData)
		{
			var duelSceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();
			var battlefield = GameSystem.FindModule<BattlefieldModule>();

			SoundModule.PlayMainDuelPlaylist(stageData.PlaylistName, true);

			duelSceneMainModule.Background.ChangeBackground(stageData.BattlefieldImage);
			duelSceneMainModule.Background.RenderNow();

			ComponentExtMethod.SetActive(battlefield.MyLeader, false);
			ComponentExtMethod.SetActive(battlefield.OpponentLeader, false);

			duelSceneMainModule.HideDirectHUD(false);
			duelSceneMainModule.HideDirectHUD(true);
			duelSceneMainModule.Battlefield.Hide();

			// Blitz also finds the BlitzTurnMarker module and hides it once the battlefield is
			// hidden.
			var blitzTurnMarker = GameSystem.FindModule<BlitzTurnMarker>();
			blitzTurnMarker.Hide();
		}
	}
}
