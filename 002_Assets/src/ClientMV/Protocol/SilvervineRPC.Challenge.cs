/*
 * Adds the Challenge group to the RPC client, built lazily from the client's connection. Its
 * single call sends a challenge type, a PVP result and a duel finish record, and returns the reply
 * or a LogicError through the callbacks.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private ChallengeHandler challengeHandler;

		public ChallengeHandler Challenge
		{
			get { return challengeHandler ?? (challengeHandler = new ChallengeHandler(connection)); }
		}

		public class ChallengeHandler
		{
			private readonly ISilvervineConnection connection;

			public ChallengeHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			public void FinishDuelAsync(ChallengeType challengeType, PVPResult result, DuelFinishRecord finishRecord, Action<Challenge_FinishDuel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Challenge_FinishDuel.Arg, Challenge_FinishDuel.Ret>("Challenge", "FinishDuel", new Challenge_FinishDuel.Arg(challengeType, result, finishRecord), callback, errorCallback);
			}
		}
	}
}
