/*
 * Sends card box resets and auto-reset rarity writes through the RPC module, running the optional
 * success callback when a call succeeds and logging the returned message when it fails.
 */
using ClientMV.Protocol;
using EvtaRel;
using Melvezo;
using SELRINOR.Network;

namespace ClientMV
{
	internal class CardBoxModule : Module
	{
		public CardBoxModule() { }

		public void Reset(string cardBoxKey, System.Action success = null)
		{
			RPCModule rpc = GameSystem.FindModule<RPCModule>();

			rpc.CardBox.ResetAsync(cardBoxKey,
				(result) =>
				{
					// With no callback, success is silent; failures reach only the error log,
					// never the caller.
					if (success != null)
						success();
				},
				(result) =>
				{
					Trace.Error("Reset is Failed:" + result.msg);
				}
			);
		}

		public void WriteAutoResetRarity(string cardBoxKey, CardRarity newAutoResetRarity, System.Action success = null)
		{
			RPCModule rpc = GameSystem.FindModule<RPCModule>();

			rpc.CardBox.WriteAutoResetRarityAsync(cardBoxKey, newAutoResetRarity,
				(result) =>
				{
					if (success != null)
						success();
				},
				(result) =>
				{
					Trace.Error("RefreshAsync is Failed:" + result.msg);
				}
			);
		}
	}
}
