/*
 * Exposes the Quest calls through a QuestHandler built on first use. Each method wraps its single
 * string argument in the matching Quest_*.Arg and sends it with route "Quest" and the call's name,
 * handing the result to callback and LogicError failures to errorCallback.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private QuestHandler questHandler;

		public QuestHandler Quest
		{
			get { return questHandler ?? (questHandler = new QuestHandler(connection)); }
		}

		public class QuestHandler
		{
			private readonly ISilvervineConnection connection;

			public QuestHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// questName is passed through as given, with no client-side check.
			/// </summary>
			public void CompleteQuestAsync(string questName, Action<Quest_CompleteQuest.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Quest_CompleteQuest.Arg, Quest_CompleteQuest.Ret>("Quest", "CompleteQuest", new Quest_CompleteQuest.Arg(questName), callback, errorCallback);
			}

			public void CompleteQuestEventAsync(string linkTarget, Action<Quest_CompleteQuestEvent.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Quest_CompleteQuestEvent.Arg, Quest_CompleteQuestEvent.Ret>("Quest", "CompleteQuestEvent", new Quest_CompleteQuestEvent.Arg(linkTarget), callback, errorCallback);
			}
		}
	}
}
