/*
 * Lets the player either return to an interrupted duel or abandon it, for duels saved on the
 * device and for duels held in a server PVP room. The public Show methods open a confirm/cancel
 * dialog. Confirm reloads the duel, and cancel discards or concedes it. The server paths are
 * chains of RPC callbacks, so most steps run inside the callback of the call before them. Every
 * abandon path ends in SwitchToMainMenu.
 */
using System;
using ClientMV.Data;
using ClientMV.UI.Modal;
using ClientMV.DuelScene;

using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Scenario;
using EvtaRel.Data;
using static ClientMV.MVStateModule;
using Melvezo;
using SELRINOR.Network;
using static Melvezo.ToyModule;

using ClientMV.Protocol;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV
{
    static class ResumeDuel
    {
        /// <summary>
        /// Used for a duel saved on the device: confirm hands reloading to DuelSnapshot, and cancel
        /// deletes the snapshot and returns to the main menu.
        /// </summary>
        public static void ShowResumeLocalDuelModal()
		{
			var description = DB.LocalizationDataRepository.TranslateText("Text/StartScene/Root/LoadSuspendDuelCanvas/Window/Title/54A1D738");
			new ModalModule.OpenDialogueMessage() {
				Description = description,
				ConfirmText =DB.LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
				CancelText =DB.LocalizationDataRepository.TranslateText("Text/Button/Cancel"),
				OnConfirmAction = () => { OnLoadLocalDuel(); },
				OnCancelAction = () => { OnCancleLocalDuel(); },
			}.Dispatch();
		}

		/// <summary>
		/// Fetches the room's duel type before building the dialog so the text can match the mode;
		/// the error callback is empty, so on failure no dialog is shown.
		/// </summary>
		public static void ShowResumeServerDuelModal()
		{
			var rpc = GameSystem.FindModule< RPCModule >();
			string description = string.Empty;
			rpc.PVPRoom.GetPVPRoomBasicInfoAsync(
				result =>
				{
					Protocol.DuelType duelType = result.roomInfo.duelType;
					switch(duelType)
					{
					// These four types are never offered a resume, and the duel goes straight to
					// the concede path without any prompt.
					case Protocol.DuelType.Blitz:
					case Protocol.DuelType.BlitzAI:
					case Protocol.DuelType.BlitzArena:
					case Protocol.DuelType.Elimination:
						OnCancelServerDuel();
						return;
					}

					if(duelType == Protocol.DuelType.Challenge)
					{
						description = DB.LocalizationDataRepository.TranslateText("Text/StartScene/Root/LoadSuspendDuelCanvas/Window/Title/54A1D738");
					}
					else if(duelType == Protocol.DuelType.Infinity)
					{
						description = DB.LocalizationDataRepository.TranslateText("Text/InfinityMode/Resume/Description");
					}
					else
					{
						description = DB.LocalizationDataRepository.TranslateText("Text/StartScene/Root/LoadSuspendDuelCanvas/Window/Description/22930BBE");
					}
						
					new ModalModule.OpenDialogueMessage()
                    {
                        Description = description,
                        ConfirmText = DB.LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                        CancelText = DB.LocalizationDataRepository.TranslateText("Text/Button/Cancel"),
                        OnConfirmAction = () => { OnLoadServerDuel(); },
                        OnCancelAction = () => { OnCancelServerDuel(); },
                    }.Dispatch();
				},
				result => {  }
			);
		}

		/// <summary>
		/// Dispatches the lobby placement event first, then switches to the main menu.
		/// </summary>
		static void SwitchToMainMenu()
		{
			new CreateTapjoyPlacement() { placementID = "EnterLobby1" }.Dispatch();
			new SwitchToState(State.MainMenu).Dispatch();
		}

		/// <summary>
		/// For a SpecialMission duel, cancels the story stage found by the duel's StageID; that
		/// call is not awaited, so the snapshot is deleted right after it is issued.
		/// </summary>
		static void OnCancleLocalDuel()
		{
			// If reading the snapshot or cancelling throws, the catch still deletes the snapshot,
			// and the menu switch runs in both cases.
			try
			{
				Duel duel = DuelSnapshot.GetDuel();

				if(duel.DuelType == DuelType.SpecialMission)
				{
					StageDifficulty stageDifficulty = DB.SpecialMissionDataManager.GetStageDifficultyByID(duel.StageID);
					StoryModule storyModule = GameSystem.FindModule< StoryModule >();
					storyModule.Cancel(DuelType.SpecialMission, stageDifficulty, null, () => { }, () => { Trace.Error("StoryModule.CancelStory() is Failed"); });
				}

				DuelSnapshot.DeleteData();
			}
			catch(Exception)
			{
				DuelSnapshot.DeleteData();
			}

			SwitchToMainMenu();
		}

		static void OnCancelServerDuel()
		{
			var rpc = GameSystem.FindModule< RPCModule >();
			rpc.PVPRoom.ResumeDuelAsync(
				result =>
                {
					// The duel is rebuilt only so FinishServerDuel can create its finish record
					// after the concede.
					Duel duel = DeserializeServerDuel(result.serializedDuel, 
											DB.CardDataRepository, 
											DB.TriggerDataRepository,
											DB.SynergyDataRepository,
											new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable),
											new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table));

					rpc.PVPRoom.ConcedeAsync(
						concedeResult => 
						{
							// FinishServerDuel only starts its own RPCs, and the menu switch does
							// not wait for them.
							FinishServerDuel(duel);
                            SwitchToMainMenu();
						},
						concedeResult =>
						{
							// A failed concede whose message is ALREADY_FINISHED still reports the
							// finish; any other failure skips it, and both return to the menu.
							if(concedeResult.msg == "ALREADY_FINISHED")
							{
								FinishServerDuel(duel);
							}

							SwitchToMainMenu();
						}
					);
				},

				result =>
				{
					Trace.Error("ResumeDuelAsync is Failed:" + result.msg);

					SwitchToMainMenu();
				}
			);

		}

		/// <summary>
		/// Asks for the room type again and sends the finish to that mode's endpoint. Elimination
		/// and Challenge pass PVPResult.Lose, Friend sends no record, Infinity sends only the stage
		/// ID as text, and Ranking types pick the arena or PVP endpoint by IsCompetitionArena.
		/// Types with no case send nothing, and failures are only logged.
		/// </summary>
		static void FinishServerDuel(Duel duel)
		{
			RPCModule rpc = GameSystem.FindModule<RPCModule>();
			rpc.PVPRoom.GetPVPRoomBasicInfoAsync(
				 result =>
				{
					Protocol.DuelType duelType = result.roomInfo.duelType;
					switch(duelType)
					{
						case Protocol.DuelType.Instant:
							rpc.InstantPVP.FinishDuelAsync(duel.CreateFinishRecord(), res => { }, res => { Trace.Error("FinishDuelAsync is Failed:" + res.msg); });
							break;
						case Protocol.DuelType.Friend:
							rpc.FriendPVP.FinishDuelAsync(res => { }, res => { Trace.Error("FinishDuelAsync is Failed:" + res.msg); });
							break;
						case Protocol.DuelType.Ranking:
						case Protocol.DuelType.RankingAI:
							RankingArenaModule rankingArenaModule = GameSystem.FindModule<RankingArenaModule>();
							if(rankingArenaModule.IsCompetitionArena() == true)
							{
								rpc.RankingArena.FinishDuelAsync(duel.CreateFinishRecord(), res => { }, res => { Trace.Error("FinishDuelAsync is Failed:" + res.msg); });
							}
							else
							{
								rpc.RankingPVP.FinishDuelAsync(duel.CreateFinishRecord(), res => { }, res => { Trace.Error("FinishDuelAsync is Failed:" + res.msg); });
							}
							break;
						case Protocol.DuelType.LabArena:
							rpc.LabArena.FinishDuelAsync(duel.CreateFinishRecord(), res => { }, res => { Trace.Error("FinishDuelAsync is Failed:" + res.msg); });
							break;
						case Protocol.DuelType.Elimination:
							rpc.Elimination.FinishAsync(PVPResult.Lose, duel.CreateFinishRecord(), res => { },
										res => { Trace.Error("FinishDuelAsync is Failed:" + res.msg); });
							break;
						case Protocol.DuelType.BlitzArena:
							rpc.BlitzArena.FinishDuelAsync(duel.CreateFinishRecord(), res => { }, res => { Trace.Error("FinishDuelAsync is Failed:" + res.msg); });
							break;
						case Protocol.DuelType.Blitz:
						case Protocol.DuelType.BlitzAI:
							rpc.BlitzPVP.FinishDuelAsync(duel.CreateFinishRecord(), res => { }, res => { Trace.Error("FinishDuelAsync is Failed:" + res.msg); });
							break;
						case Protocol.DuelType.Challenge:
							rpc.Challenge.FinishDuelAsync(ChallengeType.Advanced, PVPResult.Lose, duel.CreateFinishRecord(), res => { }, res => { Trace.Error("FinishDuelAsync is Failed:" + res.msg); });
							break;
						case Protocol.DuelType.Infinity:
							rpc.Infinity.FinishAsync(duel.StageID.ToString(), res => { }, res => { Trace.Error("FinishDuelAsync is Failed:" + res.msg); });
							break;
					}
				},
				result => { Trace.Error("GetPVPRoomBasicInfoAsync is Failed:" + result.msg); }
			);
		}

		static void OnLoadLocalDuel()
		{
            DuelSnapshot.LoadJsonDuel();
		}

		/// <summary>
		/// On failure, falls back to the abandon path, which makes its own ResumeDuelAsync call.
		/// </summary>
		static void OnLoadServerDuel()
		{
			RPCModule rpc = GameSystem.FindModule< RPCModule >();
			rpc.PVPRoom.ResumeDuelAsync(
				result =>
				{
					ChallengeModule challengeModule = GameSystem.FindModule< ChallengeModule >();
					challengeModule.ReadMyInfo();

					ServerDataModule serverDataModule = GameSystem.FindModule< ServerDataModule >();
					ResumeServerDuel(result.serializedDuel, result.roomInfo, serverDataModule.UserId);
				},

				result =>
				{
					OnCancelServerDuel();
					Trace.Error("ResumeDuelAsync is Failed:" + result.msg);
				}
			);
		}

		/// <summary>
		/// The duel is set in DuelModule before the scene module recovers from the side given by
		/// MyPlayerNo.
		/// </summary>
		public static void RecoverDuel(Duel duel, DuelSceneParameter dsParameter, Scenario scenario)
		{
            DuelModule duelModule = GameSystem.FindModule< DuelModule >();
			duelModule.SetDuel(duel);

			var dsModule = GameSystem.FindModule< DuelSceneMainModule >();
			dsModule.RecoverDuel(duel.MyPlayerNo, dsParameter, scenario);
		}

		public static Duel DeserializeServerDuel(string json, 
										 ICardFactory cardFactory, 
										 TriggerTable triggerTable, 
										 SynergyTable synergyTable, 
										 CardLevelEnhanceTable enhanceTable,
										 TurnByCosmicFragmentTable turnByCosmicFragmentTable)
		{
			DuelSnapshot.LoadAOTSettiing();
			
			// Rewrites assembly names in type references to Assembly-CSharp so Duel.Deserialize
			// can resolve them there; EvtaRel is replaced both before a closing bracket and before
			// a quote, Melvezo.Core only before a quote.
			json = json.Replace("EvtaRel]", "Assembly-CSharp]");
			json = json.Replace("EvtaRel\"", "Assembly-CSharp\"");
			json = json.Replace("Melvezo.Core\"", "Assembly-CSharp\"");

			return Duel.Deserialize(json, cardFactory, triggerTable, synergyTable, enhanceTable, turnByCosmicFragmentTable);
		}

		internal static void ResumeServerDuel(string serializedDuel, PVPRoomInfo roomInfo, long id)
		{
			Duel duel = DeserializeServerDuel(serializedDuel, 
											DB.CardDataRepository, 
											DB.TriggerDataRepository,
											DB.SynergyDataRepository,
											new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable),
											new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table));
		
			long myId = id;
			string myName, opponentName;
			PVPUserInfo pvpUserInfo = null;

			// Example: if id equals playerB.userId, or matches neither player, the name and record
			// come from playerB and MyPlayerNo becomes Player2; a playerA match leaves MyPlayerNo
			// as deserialized.
			if(roomInfo.playerA.userId == myId)
			{
				myName = roomInfo.playerA.userName;
				pvpUserInfo = roomInfo.playerA;
				opponentName = roomInfo.playerB.userName;
			}
			else
			{
				myName = roomInfo.playerB.userName;
				pvpUserInfo = roomInfo.playerB;
				opponentName = roomInfo.playerA.userName;
				duel.MyPlayerNo = PlayerNo.Player2;
			}

			DuelSceneParameter dsParameter = null;
			// Challenge passes 0, Infinity carries the stage ID, and every other type carries the
			// whole room info.
			if(duel.DuelType == DuelType.Challenge)
			{
				dsParameter = new DuelSceneParameter(myName, opponentName, 0);
			}
			else if(duel.DuelType == DuelType.Infinity)
			{
				dsParameter = new InfinityDuelSceneParameter(myName, opponentName, duel.StageID);
			}
			else
			{
				dsParameter = new PVPDuelSceneParameter(myName, opponentName, roomInfo);
			}

			if(duel.DuelType == DuelType.RankingPVP || duel.DuelType == DuelType.RankingPVE)
			{
				// A missing record is looked up as an empty tier; if no tier data is found,
				// BattlefieldImage stays unset.
				string tier = pvpUserInfo.record == null ? string.Empty : pvpUserInfo.record.tier;
				PVPTierData pvpTierData = DB.DuelPVPTierDataRepository.Find(tier);
				if(pvpTierData != null)
				{
					dsParameter.BattlefieldImage = pvpTierData.BattlefieldBackground;
				}
			}
			else if(duel.DuelType == DuelType.LabArena)
			{
				dsParameter.BattlefieldImage = "Laboratory";
			}

			new SwitchToRecoverDuel() { Duel = duel, DuelSceneParameter = dsParameter }.Dispatch();
		}
    }
}
