/*
 * Exposes the Collection service calls on SilvervineRPC. The Collection property builds one
 * CollectionHandler from the shared connection on first read and returns that same instance
 * afterwards. Each handler method packs its arguments into an Arg object and passes it to
 * connection.SendAsync, together with the literal service and method names.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private CollectionHandler collectionHandler;

		public CollectionHandler Collection
		{
			// The ?? assignment stores the new handler in collectionHandler, so later reads reuse
			// it and the connection it captured.
			get { return collectionHandler ?? (collectionHandler = new CollectionHandler(connection)); }
		}

		public class CollectionHandler
		{
			private readonly ISilvervineConnection connection;

			public CollectionHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// Returns no value; the Ret or LogicError can only reach the caller through the two
			/// delegates passed on to SendAsync.
			/// </summary>
			public void ReceiveCardRewardAsync(string rewardKey, Action<Collection_ReceiveCardReward.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Collection_ReceiveCardReward.Arg, Collection_ReceiveCardReward.Ret>("Collection", "ReceiveCardReward", new Collection_ReceiveCardReward.Arg(rewardKey), callback, errorCallback);
			}

			public void ReceiveStarRewardAsync(string rewardKey, string chapter, Action<Collection_ReceiveStarReward.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Collection_ReceiveStarReward.Arg, Collection_ReceiveStarReward.Ret>("Collection", "ReceiveStarReward", new Collection_ReceiveStarReward.Arg(rewardKey, chapter), callback, errorCallback);
			}
		}
	}
}
