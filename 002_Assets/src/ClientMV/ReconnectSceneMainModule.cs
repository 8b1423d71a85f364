/*
 * Reconnects to the server and logs the user back in from a coroutine started on registration. It
 * drops the RPC module and, when configured, runs the mobile Toy login and fetches a waiting-line
 * ticket. It then registers a fresh RPC module, waits for Ready, checks the binary version,
 * submits the ticket and reloads tutorial data before sending the login request. On success it
 * hands off to the battle-line flow, offers to resume a server or local duel, or waits out scene
 * transitions and switches to the main menu. On failure it turns the colon-separated fail reason
 * into a dialogue, waits for confirmation and ends without changing state.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Melvezo;
using ClientMV.Presentation;
using ClientMV.UI.Modal;
using static ClientMV.MVStateModule;
using xxHashSharp;
using UnityEngine;
using SELRINOR.Network;
using ClientMV.Data;
using static ClientMV.UI.UserProfile;
using DrasaBex;

namespace ClientMV
{
	using static ClientMV.Data.DB;
	internal class ReconnectSceneMainModule : Module
	{
		/// <summary>
		/// Set only by CheckApplicationVersion and read right after it is awaited; it is never
		/// reset.
		/// </summary>
		bool abort;

		public override void OnRegistered()
		{
			Chore.Execute(this.ReconnectChore);
		}

		private IEnumerator CheckApplicationVersion()
		{
			LoginModule.BinaryVersionCheckRequest request = new LoginModule.BinaryVersionCheckRequest();
			yield return WaitFor.Reply(request);
			if (!request.Success)
			{
				var openDialogueMessage = new ModalModule.OpenDialogueMessage()
				{
					Description = LocalizationDataRepository.TranslateText("Text/Popup/VersionCheck/Description"),
					ConfirmText = LocalizationDataRepository.TranslateText("Text/Popup/VersionCheck/Update"),
					OnConfirmAction = () => { Application.OpenURL(StartSceneModule.URL_GOOGLE_STORE); }
				};

				// Confirming opens the store link and then re-dispatches the same dialogue, so it
				// stays on screen and the flow cannot continue past a failed version check.
				openDialogueMessage.OnConfirmAction += () => { openDialogueMessage.Dispatch(); };
				openDialogueMessage.Dispatch();
				abort = true;
			}
		}

		private IEnumerator ReconnectChore()
		{
			// Removes any existing RPC module so the one registered below is the only connection
			// in use.
			GameSystem.UnregisterModule<RPCModule>();

			if (GameSystem.IsConfigOn("UseToy"))
			{
				if (UnityPlatform.IsAndroid || UnityPlatform.IsIOS)
				{
					new Melvezo.ToyModule.StartToy() { force = true }.Dispatch();
					var loginFinished = WaitFor.Message<Melvezo.ToyModule.LoginFinished>();
					yield return loginFinished;
					// A failed Toy login ends the chore with no dialogue and no state switch.
					if (!loginFinished.Message.Success)
					{
						yield break;
					}
				}
			}

            if (GameSystem.IsConfigOn("UseWaitingLine"))
            {
				var entryTicketRequest = new LoginModule.RecieveEntryTicketRequest();
				yield return WaitFor.Reply(entryTicketRequest);
			}

            // RPC 모듈 등록
			var rpcModule = new RPCModule();
			GameSystem.RegisterModule(rpcModule);

			// Polls once per frame with no timeout, so an RPC module that never reaches Ready
			// stalls the chore here.
			while (rpcModule.State != DrasaBex.Connection.State.Ready)
			{
				yield return WaitFor.Update();
			}

			// Runs only once the connection is Ready; the abort flag it may set is checked
			// straight after.
			yield return CheckApplicationVersion();
			if (abort)
			{
				yield break;
			}

            if (GameSystem.IsConfigOn("UseWaitingLine"))
            {
				var submitTicketRequest = new LoginModule.SubmitEntryTicketRequest();
				yield return WaitFor.Reply(submitTicketRequest);
			}

			// 튜토리얼 모듈 등록
			TutorialDataRepository.Load(true);
            new ReddotMessage.ResetIndicatorMessage().Dispatch();
			var tutorialModule = GameSystem.FindModule<TutorialModule>();
			if (tutorialModule == null)
				GameSystem.RegisterModule(new TutorialModule());

			var loginRequest = new LoginModule.LoginRequest();
			yield return WaitFor.Reply(loginRequest);
            // The FinishLogin callback runs whether or not the login succeeded.
            if (loginRequest.FinishLogin != null)
                loginRequest.FinishLogin();

			if (loginRequest.Success)
			{
                // When this returns true, the local duel snapshot and prefs are cleared and the
                // battle-line module is reconnected or newly registered; the chore ends without
                // switching to the main menu.
                if (JoinBattleLineModule.TryUpdateTutorialProgressFromUserData())
				{
					DuelSnapshot.DeleteData();

                    new PlayerPrefsModule.ResetPlayerPrefsMessage().Dispatch();

                    var joinBattleModule = GameSystem.FindModule<JoinBattleLineModule>();
					if (joinBattleModule != null)
					{
						joinBattleModule.Reconnect();
					}
					else
					{
						GameSystem.RegisterModule(new JoinBattleLineModule());
					}

					yield break;
				}
                
                new Melvezo.ToyModule.SetUserInfo()
                {
                    // A null UserID is sent as "0".
                    userID = loginRequest.UserID?.ToString() ?? "0",
                    userName = loginRequest.UserName,
                    isTutorialEnd = loginRequest.IsTutorialEnd
                }.Dispatch();

                if (UnityPlatform.IsAndroid || UnityPlatform.IsIOS)
					new Melvezo.ToyModule.BillingRetoreRequest().Dispatch();

				// A forced loss shows its notice and then falls through to the main menu, skipping
				// both resume checks.
				if (loginRequest.isForceLose)
				{
					new ModalModule.OpenDialogueMessage()
					{
						Description = LocalizationDataRepository.TranslateText("Text/StartScene/PvpForceLose"),
						ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
						OnConfirmAction = () => { }
					}.Dispatch();
				}
				else
				{
					// A duel still running on the server takes precedence over a locally saved
					// snapshot.
					if (loginRequest.isInPVP)
					{
						ResumeDuel.ShowResumeServerDuelModal();
						yield break;
					}

					if (DuelSnapshot.CheckLoadDataValid())
					{
						ResumeDuel.ShowResumeLocalDuelModal();
						yield break;
					}
				}
			}
			else
			{
				Debug.LogWarning($"로그인 실패, reason: {loginRequest.FailReason}");
				// Part 0 is the error code and later parts carry its arguments, e.g.
				// "BANNED_USER:<raw time>:x" splits into three parts.
				var splitedData = loginRequest.FailReason.Split(':');
				var retryDescription = string.Empty;

				switch (splitedData[0])
				{
					// Wipes local progress and restarts the battle-line flow; retryDescription
					// stays empty, so no dialogue is shown.
					case "NO_SUCH_USER":
						{
							DuelSnapshot.DeleteData();

							Scheduler.Clear();

							ClientMV.Data.DB.CampaignStageDataManager.ResetProgress();

							var loginModule = GameSystem.FindModule<LoginModule>();
							loginModule.Logout();

							var serverDataModule = GameSystem.FindModule<ServerDataModule>();
							serverDataModule.Reset();

							new ResetUserProfileMessage().Dispatch();
                            new PlayerPrefsModule.ResetPlayerPrefsMessage().Dispatch();

                            var sceneTransition = GameSystem.FindModule<SceneTransition>();
							// The battle-line module is replaced only after any running scene
							// transition finishes.
							while (sceneTransition.InTransition())
							{
								yield return WaitFor.Update();
							}

							var joinBattleModule = GameSystem.FindModule<JoinBattleLineModule>();
							if (joinBattleModule != null)
							{
								GameSystem.UnregisterModule(joinBattleModule);
							}

							new ReportFunnelMessage { FunnelInfo = "NO_SUCH_USER" }.Dispatch();
							GameSystem.RegisterModule(new JoinBattleLineModule());
							TutorialDataRepository.Load(true);
							break;
						}
					case "UNDER_MAINTENANCE":
						// Parts 1 and 2 are raw timestamps shown as local start and end times;
						// with fewer than four parts no dialogue appears and the chore just ends.
						if (splitedData.Length >= 4)
						{
							var localKstTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(Timestamp.FromRawValue(splitedData[1].ToLong()).ToDateTime());
							var localKstTimeEnd = TimeZone.CurrentTimeZone.ToLocalTime(Timestamp.FromRawValue(splitedData[2].ToLong()).ToDateTime());
							retryDescription = string.Format(LocalizationDataRepository.TranslateText("Text/StartScene/ServerData/Maintenance"), localKstTimeStart, localKstTimeEnd);
						}
						break;
					case "BANNED_USER":
						if (splitedData.Length >= 3)
						{
							var tz = System.TimeZone.CurrentTimeZone;
							var date = Timestamp.FromRawValue(splitedData[1].ToLong()).ToDateTime();
							var localTime = tz.ToLocalTime(date);
							var offset = tz.GetUtcOffset(localTime);
							// Fields are not zero-padded, so seven minutes prints as 7, not 07.
							var timeString = $"{localTime.Year}/{localTime.Month}/{localTime.Day} {localTime.Hour}:{localTime.Minute}:{localTime.Second}";

							// The offset suffix uses an explicit sign: a +9 hour offset gives "
							// (UTC+9)" and +5:30 gives " (UTC+5:30)".
							if (offset.Hours == 0)
							{
								timeString += " (UTC)";
							}
							else if (offset.Minutes > 0)
							{
								timeString += string.Format(" (UTC{0:+#;-#;0}:{1})", offset.Hours, offset.Minutes);
							}
							else
							{
								timeString += string.Format(" (UTC{0:+#;-#;0})", offset.Hours);
							}

							retryDescription = string.Format(LocalizationDataRepository.TranslateText("Text/StartScene/ServerData/BannedUser"), timeString);
						}
						break;
					default:
						// An unknown code is first tried as a localization key; if none exists,
						// the generic login-fail text is shown with an xxHash of the code's UTF-8
						// bytes instead of the raw code.
						string errorTextKey = $"Text/Error/Code/{splitedData[0]}";
						if (LocalizationDataRepository.Contains(errorTextKey))
						{
							retryDescription = LocalizationDataRepository.TranslateText(errorTextKey);
						}
						else
						{
							var byteCombineLog = Encoding.UTF8.GetBytes(splitedData[0]);
							var hashCode = xxHash.CalculateHash(byteCombineLog);
							retryDescription = $"{LocalizationDataRepository.TranslateText("Text/Error/LoginFail")}\n(code - {hashCode})";
						}
						break;
				}

				if (!retryDescription.IsNullOrEmpty())
				{
					new ModalModule.OpenDialogueMessage()
					{
						Description = retryDescription,
						OnConfirmAction = () =>
						 {
						 	new RetryConfirmed().Dispatch();
						 }
					}.Dispatch();

					// The dialogue's confirm action dispatches RetryConfirmed, so the chore
					// resumes only after the user closes it, then ends.
					yield return WaitFor.Message<RetryConfirmed>();
				}

                yield break;
            }

			var sceneTransition1 = GameSystem.FindModule<SceneTransition>();
			while (sceneTransition1.InTransition())
			{
				yield return WaitFor.Update();
			}

			// One extra frame passes after the transition ends before the state switch.
			yield return WaitFor.Update();
			new SwitchToState(State.MainMenu).Dispatch();
		}

		/// <summary>
		/// Private signal sent from the failure dialogue's confirm action back to the waiting
		/// chore.
		/// </summary>
		class RetryConfirmed : MessageBase { }
	}
}
