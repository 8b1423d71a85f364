/*
 * Requests account deletion; both Arg and Ret carry no fields.
 */
using DrasaBex;

// アカウント削除申請
namespace ClientMV.Protocol
{
	public class Account_Withdraw
	{
		public class Arg : IJsonMessage
		{

			public Arg()
			{
			}
		}

		public class Ret : IJsonMessage
		{

			public Ret()
			{
			}
		}
	}
}
