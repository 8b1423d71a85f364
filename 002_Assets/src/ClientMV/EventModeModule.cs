/*
 * Sends event-stage start, finish and cancel requests to the server and answers two queries about
 * a stage from the cached user data, where each stage's record is keyed by its id as a string.
 * Each RPC wrapper passes the outcome to the caller's callbacks, and on failure fail runs before
 * the error is logged. Both queries return false when no user is loaded or the stage has no
 * record.
 */
using ClientMV.Protocol;
using EvtaRel;
using Melvezo;
using SELRINOR.Network;
using System.Collections.Generic;
using UnityEngine;
using ClientMV.UI;
using System;
using DrasaBex;
using EpochDateBorder = EvtaRel.EpochDateBorder;

namespace ClientMV
{
	// 이벤트 대전 진입 모드
	internal class EventModeModule : Module
	{
		[Injection]
		ServerDataModule serverData = null;

		/// <summary>
		/// 이벤트 모드 시작 패킷 보내기 성공 시 성공 콜백이 호출됩니다.
		/// </summary>
		public void Start(int stageId, int deckIndex, bool isUsingEntranceTicket, System.Action success, System.Action fail)
		{
			var rpc = GameSystem.FindModule<RPCModule>();
			// stageId is sent as its decimal string, the same key format the record queries use.
			rpc.EventStage.StartAsync(stageId.ToString(), deckIndex, isUsingEntranceTicket,
				(result) =>
				{
					success();
				},
				(result) =>
				{
					fail();
					Trace.Error("EventMode.StartAsync is Failed:" + result.msg);
				});
		}

		/// <summary>
		/// 게임 완료 패킷 보내기 성공 시 성공 콜백이 호출됩니다.
		/// </summary>
		public void Finish(int stageId, DuelFinishRecord duelFinishRecord, List<bool> stars, System.Action success, System.Action fail)
		{
			var rpc = GameSystem.FindModule<RPCModule>();
			rpc.EventStage.FinishAsync(stageId.ToString(), duelFinishRecord, stars,
				(result) =>
				{
					success();
				},
				(result) =>
				{
					fail();
					Trace.Error("EventMode.FinishAsync is Failed:" + result.msg);
				});
		}

		/// <summary>
		/// 게임 취소 패킷 보내기 성공 시 성공 콜백이 호출됩니다.
		/// </summary>
		public void Cancel(DuelFinishRecord duelFinishRecord, System.Action success, System.Action fail)
		{
			var rpc = GameSystem.FindModule<RPCModule>();
			rpc.EventStage.CancelAsync(duelFinishRecord,
				(result) =>
				{
					success();
				},
				(result) =>
				{
					fail();
					Trace.Error("EventMode.CancelAsync is Failed:" + result.msg);
				});
		}

		public class IsCleaerQuery : QueryBase
		{
			public int StageId;
		}

		/// <summary> 오늘 클리어 횟수를 가져옵니다. </summary>
		public class GetClearCountQuery : QueryBase
		{
			public int StageId;
			[QueryReply]
			public int ClearCount;
		}

		[Handler]
		bool OnQuery(GetClearCountQuery query)
		{
			if (serverData.User != null)
			{
				var row = serverData.User.EventStageRecord.ReadByKey(query.StageId.ToString());
				var refTimestamp = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);
				// Counts only when the row's day equals today, as defined by the event-stage day
				// border and the account's timezone offset. A row from an earlier day returns
				// false and leaves ClearCount unset.
				if (row != null && row.today == EpochDate<EpochDateBorder.BorderEventStage>.FromTimestamp(refTimestamp, serverData.User.Account.TryRead().timezoneOffset))
				{
					query.ClearCount = row.todayProgress;
					return true;
				}
			}
			return false;
		}

		[Handler]
		bool OnQuery(IsCleaerQuery query)
		{
			if (serverData.User != null)
			{
				var row = serverData.User.EventStageRecord.ReadByKey(query.StageId.ToString());
				if (row != null)
				{
					// A stage counts as cleared after at least one clear in total, regardless of
					// the day.
					return row.totalProgress > 0;
				}
			}
			return false;
		}
	}
}
