/*
 * Wraps the server's elimination RPCs and keeps their latest results on the module: season info,
 * ranking lists with user caches, and the player's own season record. Season info is fetched on
 * login and on each ReadSeasonInfo call. IsAvailableTime reads it, so duel start, the Playable
 * query and IsRunningSeason treat the mode as closed until a running season with an end time is
 * loaded. Screens chain the async reads through InitEliminationState and InitEliminationResult,
 * and read failures are logged.
 */
namespace ClientMV
{
	using ClientMV.DuelScene;
	using ClientMV.Protocol;
	using global::EvtaRel;
	using System.Collections.Generic;
	using System.Linq;
	using SELRINOR.Network;
	using ClientMV.UI;
	using ClientMV.UI.Modal;
	using System;
	using System.Text;
	using Melvezo;
	using static ClientMV.Data.DB;
	using UnityEngine;
	using DrasaBex;

	public class EliminationModule : Module
	{
		[Injection]
		ServerDataModule serverData = null;

		[Injection]
		DeckModule deckModule = null;

		/// <summary>
		/// Set while a start RPC is pending, so repeated start messages are ignored; both RPC
		/// callbacks clear it.
		/// </summary>
		bool isStartingDuel = false;

		public List<EliminationUserInfo> Top = new List<EliminationUserInfo>();
		public List<EliminationUserInfo> Near = new List<EliminationUserInfo>();
		public List<EliminationUserInfo> Friends = new List<EliminationUserInfo>();
		public Dictionary<long, UserCacheItem> UserCaches = new Dictionary<long, UserCacheItem>();

		public ScheduleRow Schedule { get; private set; }
		public PVPSeason LastSeason { get; private set; }
		/// <summary>
		/// Filled by ReadRanking; when the server sends no entry for the player, tier becomes null
		/// and rank and score become 0.
		/// </summary>
		public string MyTier { get; private set; }
		public int? MyRank { get; private set; }
		public int? MyScore { get; private set; }
		public int? TotalUserCount { get; private set; }
		/// <summary>
		/// Player's record for the current season, set by ReadSeasonRecord and ReadMyInfo;
		/// InitEliminationResult passes it to its not-in-season callback, where it may still be
		/// null.
		/// </summary>
		public EliminationSeasonRecordRow PreMyInfo { get; private set; }
		/// <summary>
		/// Start and end of the loaded season; with no season or no start time, Valid is false and
		/// both times are MinValue rather than null.
		/// </summary>
		public class CurrentSeasonStatus
		{
			public bool Valid;
			public global::DrasaBex.Timestamp StartTime;
			public global::DrasaBex.Timestamp? EndTime;
			public CurrentSeasonStatus(PVPSeason lastSeason)
			{
				if(lastSeason == null || lastSeason.startTime == null)
				{
					Valid = false;
					StartTime = DrasaBex.Timestamp.MinValue;
					EndTime = DrasaBex.Timestamp.MinValue;
				}
				else 
				{
					Valid = true;
					StartTime = (DrasaBex.Timestamp)lastSeason.startTime;
					EndTime = lastSeason.endTime;				
				}
			}
		}

		/// <summary>
		/// Reward summary built from ReadRewardInfo's result; a null rank becomes 0, and with a
		/// null record the season number, tier and counts keep their defaults.
		/// </summary>
		public class SeasonEndReward
		{
			public bool Available;
			public int SeasonNumber;
			public string Tier;
			public int Rank;
			public int Score;
			public int Win;
			public int Lose;
			public int Concede;

			public SeasonEndReward(bool available, int? rank, EliminationSeasonRecordRow record)
			{
				this.Available = available;
				this.Rank = rank == null ? 0 : (int)rank;

				if(record != null)
				{
					// Takes the text after the season key's last colon as an integer and adds one,
					// so a key ending in ":3" gives season 4.
					this.SeasonNumber = record.rankingName.Split(':').Last().ToInt() + 1;
					this.Tier = record.tier;
					this.Score =  record.tierScore;
					this.Win =  record.win;
					this.Lose =  record.lose;
					this.Concede = record.concede;
				}
			}
		}

		/// <summary>
		/// Caches season info after login, so IsAvailableTime has a season to check before any
		/// screen asks.
		/// </summary>
		[Handler]
		void OnHandle(LoginModule.LoginSuccessMessage msg)
		{
			var rpc = GameSystem.FindModule<RPCModule>();
			rpc.Elimination.ReadSeasonInfoAsync((result) =>
			{
				Schedule = result.schedule;
				LastSeason = result.lastSeason;
			},
			(result) =>
			{
				Trace.Error($"Arena ReadSeasonInfo is Failed:" + result.msg);
			});
		}
		public class StartDuelCall : MessageBase { }

		[Handler]
		public void OnHandle(StartDuelCall msg)
		{
			// Used by both the closed-season path and the RPC failure path: shows the season-over
			// dialog and switches to the Laboratory state on confirm.
			Action unavailableProcess = () =>
			{
				var dialgoue = new ModalModule.OpenDialogueMessage();
				dialgoue.Description = LocalizationDataRepository.TranslateText("Text/Elimination/SeasonOverMessage");
				dialgoue.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
				dialgoue.OnConfirmAction = () =>
				{
					new MVStateModule.SwitchToState(MVStateModule.State.Laboratory).Dispatch();
				};

				dialgoue.Dispatch();

			};

			// Availability is checked before the pending flag, so a closed season shows the dialog
			// even while a start is in flight.
			if (IsAvailableTime() == false)
			{
				unavailableProcess();
				return;
			}

			if(isStartingDuel)
			{
				return;
			}
			isStartingDuel = true;


			var waitingShow = new WaitingIndicatorModule.Show();
			waitingShow.Delay = 0.1f;
			waitingShow.InputBlock = true;
			waitingShow.Dispatch();

			var rpc = GameSystem.FindModule<RPCModule>();
			rpc.Elimination.StartAsync((result) =>
			{
				new WaitingIndicatorModule.Hide().Dispatch();

				var name = result.opponent.userName;
				var level = result.opponent.userLevel;
				var deckInfo = result.opponent.deck;

				// Builds the duel from the opponent data the server returned, then refreshes
				// PreMyInfo from the local season records.
				DuelFactory.CreateEliminationDuel(name, level, deckInfo);
				ReadMyInfo();

				isStartingDuel = false;
			}, 
			(result) =>
			{
				new WaitingIndicatorModule.Hide().Dispatch();
				Trace.Error("Elimination Duel Start is Failed:" + result.msg);
				// A failed start is shown to the player as the season-over dialog, whatever the
				// server's message.
				unavailableProcess();

				isStartingDuel = false;
			});
		}

		/// <summary>
		/// Query that reports whether a duel can start now; when it cannot, ShowMessage chooses
		/// between a dialog and an immediate switch to the Laboratory state.
		/// </summary>
		public class Playable : QueryBase
		{
			public bool ShowMessage { get; set; }
		}

		[Handler]
		bool OnQuery(Playable msg)
		{
			var result = IsAvailableTime();
			if (result == false)
			{
				Action action = () =>
				{
					new MVStateModule.SwitchToState(MVStateModule.State.Laboratory).Dispatch();
				};
				if (msg.ShowMessage)
				{
					var dialgoue = new ModalModule.OpenDialogueMessage();
					dialgoue.Description = LocalizationDataRepository.TranslateText("Text/Elimination/SeasonOverMessage");
					dialgoue.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
					dialgoue.OnConfirmAction = action;

					dialgoue.Dispatch();
				}
				else
				{
					action();
				}
			}
			return result;
		}


		/// <summary>
		/// Reads season info, then reward info, and passes both to info; the reward is null when
		/// the server returns no record, and info is never called if either read fails.
		/// </summary>
		public void InitEliminationState(Action<CurrentSeasonStatus, SeasonEndReward> info)
		{
			ReadSeasonInfo((lastSeason, schedule) =>
			{
				ReadRewardInfo((available, rank, rewardResult) =>
				{
					var current = new CurrentSeasonStatus(lastSeason);
					var reward = rewardResult == null ? null : new SeasonEndReward(available, rank, rewardResult);
					info(current, reward);
				});
			});
		}

		/// <summary>
		/// Reads season info and schedules a push alarm for the season's end. It then either
		/// delivers the current record and ranking, or calls notSeason with the cached PreMyInfo.
		/// </summary>
		public void InitEliminationResult(Action<EliminationSeasonRecordRow, Elimination_ReadRanking.Ret> info, Action<EliminationSeasonRecordRow> notSeason)
		{
			ReadSeasonInfo((lastSeason, schedule) =>
			{
				if (lastSeason != null && lastSeason.endTime != null)
				{
					// Converts the UTC end time to device-local time: an end of 15:00 UTC on a
					// UTC+9 device becomes 00:00 the next day, so the push is set for 23:00.
					DateTime endTimeLocal = TimeZone.CurrentTimeZone.ToLocalTime(((Timestamp)lastSeason.endTime).ToDateTime(Timezone.UTC));
					var oneHourBeforeEnd = endTimeLocal.AddHours(-1);
					new ToyModule.ToyLocalPush()
					{
						localPushType = ToyModule.LocalPushType.LabArenaClose,
						pushMsg = LocalizationDataRepository.TranslateText("Text/Push/LabArenaEnd"),
						sendTime = oneHourBeforeEnd
					}.Dispatch();
					UnityEngine.Debug.LogFormat("set push - lab arena season endtime alarm : {0}",oneHourBeforeEnd);
				}

				// IsAvailableTime is true only with a non-null, Running LastSeason, so the null
				// key passed to ReadRanking below falls back to LastSeason.seasonKey without a
				// null dereference.
				if (IsAvailableTime())
				{
					ReadSeasonRecord((recordResult) =>
					{
						ReadRanking(null, (rankingResult) =>
						{
							info(recordResult, rankingResult);
						});
					}, () =>
					{
						// Reached on the server's NOT_IN_SEASON answer; PreMyInfo may be null if
						// no record was loaded earlier.
						notSeason(PreMyInfo);
					});
				}
				else
				{
					notSeason(PreMyInfo);
				}
			});
		}

		/// <summary>
		/// Stores the record in PreMyInfo before calling success; only a NOT_IN_SEASON failure
		/// reaches fail, and other failures are logged.
		/// </summary>
		public void ReadSeasonRecord(Action<EliminationSeasonRecordRow> success, Action fail = null)
		{
			var rpc = GameSystem.FindModule<RPCModule>();
			rpc.Elimination.ReadSeasonRecordAsync((result) =>
			{
				PreMyInfo = result.record;
				success(result.record);
			},
			(result) =>
			{
				if (result.msg == "NOT_IN_SEASON")
				{
					fail?.Invoke();
				}
				else
				{
					Trace.Error($"ReadSeasonRecordAsync is Failed: " + result.msg);
				}
			});
		}

		public void ReadSeasonInfo(Action<PVPSeason, ScheduleRow> success, Action fail = null)
		{
			var rpc = GameSystem.FindModule<RPCModule>();
			rpc.Elimination.ReadSeasonInfoAsync((result) =>
			{
				LastSeason = result.lastSeason;
				Schedule = result.schedule;

				success(result.lastSeason, result.schedule);
			},
			(result) =>
			{
				Trace.Error($"Elimination ReadSeasonInfo is Failed:" + result.msg);
			});
		}

		/// <summary>
		/// With a null key, the loaded season's key is used, so LastSeason must be set. This
		/// overload passes the raw result to success; the next one passes the player's rank and the
		/// three lists.
		/// </summary>
		public void ReadRanking(string seasonKey, Action<Elimination_ReadRanking.Ret> success, Action fail = null)
		{
			var rpc = GameSystem.FindModule<RPCModule>();
			rpc.Elimination.ReadRankingAsync(seasonKey ?? LastSeason.seasonKey, (result) =>
			{
				MyTier = result.myInfo == null ? null : result.myInfo.tier;
				MyRank = result.myInfo == null ? 0 : result.myInfo.rank;
				MyScore = result.myInfo == null ? 0 : result.myInfo.score;
				TotalUserCount = result.totalCount;
				Top = result.topRankers;
				Near = result.nearbyRankers;
				Friends = result.friends;

				UserCaches = result.userCaches;

				success(result);
			},
			(result) =>
			{
				Trace.Error("Elimination ReadRanking is Failed:" + result.msg);
			});
		}

		public void ReadRanking(string seasonKey, Action<int?, List<EliminationUserInfo>, List<EliminationUserInfo>, List<EliminationUserInfo>> success, Action fail = null)
		{
			var rpc = GameSystem.FindModule<RPCModule>();
			rpc.Elimination.ReadRankingAsync(seasonKey ?? LastSeason.seasonKey, (result) =>
			{
				MyTier = result.myInfo == null ? null : result.myInfo.tier;
				MyRank = result.myInfo == null ? 0 : result.myInfo.rank;
				MyScore = result.myInfo == null ? 0 : result.myInfo.score;
				TotalUserCount = result.totalCount;
				Top = result.topRankers;
				Near = result.nearbyRankers;
				Friends = result.friends;

				UserCaches = result.userCaches;

				success(MyRank, Top, Near, Friends);
			},
			(result) =>
			{
				Trace.Error("Elimination ReadRanking is Failed:" + result.msg);
			});
		}

		/// <summary>
		/// Takes the local season record with the highest RowId. Only when its ranking name equals
		/// the loaded season's key does it store that record in PreMyInfo and return it; otherwise
		/// it returns null and leaves PreMyInfo unchanged. LastSeason must be set whenever any
		/// record exists.
		/// </summary>
		public EliminationSeasonRecordRow ReadMyInfo()
		{
			var orderedList = serverData.User.EliminationSeasonRecord.ReadAll().OrderBy(x => x.RowId);
			var latest = orderedList.LastOrDefault();
			string seasonKey = latest?.rankingName;
			if (latest != null && latest.rankingName == LastSeason.seasonKey)
			{
				var result = serverData.User.EliminationSeasonRecord.ReadByKey(seasonKey);
				PreMyInfo = result;
				return result;
			}
			return null;
		}

		public void ReadRewardInfo(Action<bool, int?, EliminationSeasonRecordRow> success)
		{
			var rpc = GameSystem.FindModule<RPCModule>();
			rpc.Elimination.ReadRewardInfoAsync((result) =>
			{
				success(result.available, result.rank, result.record);
			},
			(result) =>
			{
				Trace.Error($"Elimination ReadRewardInfoAsync is Failed:" + result.msg);
			});
		}

		public void ReceiveReward(Action success)
		{
			var rpc = GameSystem.FindModule<RPCModule>();
			rpc.Elimination.ReceiveRewardAsync((result) =>
			{
				success();
			},
			(result) =>
			{
				Trace.Error($"Elimination ReceiveRewardAsync is Failed:" + result.msg);
			});
		}

		/// <summary>
		/// Sums wins over the season records whose last date falls on the current UTC day. For
		/// example, records last played today with 5 and 2 wins plus one from yesterday with 4 wins
		/// give 7.
		/// </summary>
		public int GetWinCount()
		{
			var win = 0;
			var elimination = serverData.User.Elimination.TryRead();

			var records = serverData.User.EliminationSeasonRecord.ReadAll();
			Timestamp todayTimestamp = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);
			foreach (var item in records)
			{
				if (item.lastDate.FloorByDay(Timezone.UTC) == todayTimestamp.FloorByDay(Timezone.UTC))
				{
					win += item.win;
				}
			}
			return win;
		}

		/// <summary>
		/// endTime starts equal to now, so the result is false unless the loaded season is Running
		/// and has an end time. In that case it is true while now is before the end: with an end of
		/// 12:00, a time of 10:00 gives true.
		/// </summary>
		public bool IsAvailableTime()
		{
			Timestamp pivot = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);
			Timestamp endTime = pivot;

			if (LastSeason != null && LastSeason.endTime != null && LastSeason.phase == SeasonPhase.Running)
			{
				endTime = (Timestamp)LastSeason.endTime;
			}
			return pivot < endTime;
		}

		public bool IsRunningSeason(bool showMessage)
		{
			// The && short-circuits, so LastSeason is read only after IsAvailableTime has shown
			// that it is non-null and Running.
			var result = IsAvailableTime() && LastSeason.phase == SeasonPhase.Running;

			if(result == false)
			{
				if (showMessage)
				{
					var sb = new StringBuilder();
					sb.Append(LocalizationDataRepository.TranslateText("Text/UIHistory/UIHistoryData/Name/Elimination"));
					sb.Append(" ");
					sb.Append(LocalizationDataRepository.TranslateText("Text/Popup/VersionCheck/Quit"));

					var dialgoue = new ModalModule.OpenDialogueMessage();
					dialgoue.Description = sb.ToString();
					dialgoue.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
					dialgoue.OnConfirmAction = () =>
					{
						var state = GameSystem.FindModule<MVStateModule>();
						if (state.CurrentState != MVStateModule.State.Laboratory)
						{
							new MVStateModule.SwitchToState(MVStateModule.State.Laboratory).Dispatch();
						}
					};
					dialgoue.Dispatch();
				}
			}

			return result;
		}

		public bool IsRunningSeason()
		{
			return IsRunningSeason(true);
		}
	}
}
