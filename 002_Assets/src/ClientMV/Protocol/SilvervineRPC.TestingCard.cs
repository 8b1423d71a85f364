/*
 * Gives the RPC object a lazily built handler for the "TestingCard" server category, whose two
 * calls each pack their arguments into an Arg object and send it over the shared connection; the
 * reply reaches callback as a Ret or errorCallback as a LogicError.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private TestingCardHandler testingCardHandler;

		public TestingCardHandler TestingCard
		{
			// Built from the outer connection on first access and reused afterwards.
			get { return testingCardHandler ?? (testingCardHandler = new TestingCardHandler(connection)); }
		}

		public class TestingCardHandler
		{
			private readonly ISilvervineConnection connection;

			public TestingCardHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			public void AddManyAsync(List<CardName> cardNames, int count, Action<TestingCard_AddMany.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<TestingCard_AddMany.Arg, TestingCard_AddMany.Ret>("TestingCard", "AddMany", new TestingCard_AddMany.Arg(cardNames, count), callback, errorCallback);
			}

			public void SetLevelAsync(CardName cardName, int level, Action<TestingCard_SetLevel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<TestingCard_SetLevel.Arg, TestingCard_SetLevel.Ret>("TestingCard", "SetLevel", new TestingCard_SetLevel.Arg(cardName, level), callback, errorCallback);
			}
		}
	}
}
