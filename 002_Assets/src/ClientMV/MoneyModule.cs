using EvtaRel;
using Melvezo;
using SELRINOR.Network;

namespace ClientMV
{
	// 머니 모듈
	class MoneyModule : Module
	{
		[Injection]
		private ServerDataModule serverData;


		#region TriggerQuery
		public class GetMoneyQuery : QueryBase
		{
			[QueryReply]
			public int Money;

			public GetMoneyQuery(string key) { Key = key; }

			// Input
			public string Key { get; set; }
		}	// End of public class GetMoneyQuery : QueryBase
		#endregion

		#region TriggerHandle

		[Handler]
		bool OnHandle( GetMoneyQuery msg )
		{
			var money = serverData.User.Money.ReadByKey(EnumImpl<MoneyType>.FromRawValue(msg.Key));
			if( money != null)
			{
				// The reported amount is free plus cash combined.
				msg.Money = money.free + money.cash;
				return true;
			}

			// A valid money type with no stored entry reports 0 as handled; an unrecognised key
			// returns false and leaves Money unset.
			if( EnumImpl<MoneyType>.FromRawValue(msg.Key) != null )
			{
				msg.Money = 0;
				return true;
			}

			return false;
		}	// End of bool OnHandle( GetMoneyQuery msg )

		#endregion	// End of #region TriggerHandle
	}	// End of class MoneyModule : Module
}
