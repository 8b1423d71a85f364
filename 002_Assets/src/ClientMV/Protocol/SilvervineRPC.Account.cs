/*
 * Adds the Account group to the RPC client, built lazily from the client's connection on first use
 * of the property. Four methods send asynchronously with a result callback and a LogicError
 * callback. Withdraw instead uses the blocking Send and returns the reply directly.
 */
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private AccountHandler accountHandler;

		public AccountHandler Account
		{
			// The handler captures the connection present at first access and keeps using it for
			// every later call.
			get { return accountHandler ?? (accountHandler = new AccountHandler(connection)); }
		}

		public class AccountHandler
		{
			private readonly ISilvervineConnection connection;

			public AccountHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			public void ReceiveExtraExpRewardAsync(Action<Account_ReceiveExtraExpReward.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Account_ReceiveExtraExpReward.Arg, Account_ReceiveExtraExpReward.Ret>("Account", "ReceiveExtraExpReward", new Account_ReceiveExtraExpReward.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// toyToken and coupon go into the Arg unchanged, in that order.
			/// </summary>
			public void ReceiveTenCouponItemAsync(string toyToken, string coupon, Action<Account_ReceiveTenCouponItem.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Account_ReceiveTenCouponItem.Arg, Account_ReceiveTenCouponItem.Ret>("Account", "ReceiveTenCouponItem", new Account_ReceiveTenCouponItem.Arg(toyToken, coupon), callback, errorCallback);
			}

			public void SetTitleAsync(TitleName titleName, Action<Account_SetTitle.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Account_SetTitle.Arg, Account_SetTitle.Ret>("Account", "SetTitle", new Account_SetTitle.Arg(titleName), callback, errorCallback);
			}

			public void SetTutorialProgressAsync(string newProgress, Action<Account_SetTutorialProgress.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Account_SetTutorialProgress.Arg, Account_SetTutorialProgress.Ret>("Account", "SetTutorialProgress", new Account_SetTutorialProgress.Arg(newProgress), callback, errorCallback);
			}

			/// <summary>
			/// This is the one call here with no callbacks: it hands back Send's reply itself, and
			/// no LogicError callback is involved.
			/// </summary>
			public Account_Withdraw.Ret Withdraw()
			{
				return connection.Send<Account_Withdraw.Arg, Account_Withdraw.Ret>("Account", "Withdraw", new Account_Withdraw.Arg());
			}
		}
	}
}
