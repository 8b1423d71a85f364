/*
 * Adds the Anonymous group to the RPC client, created lazily on first access with the client's
 * connection. Its three calls check a client version, submit an entry ticket for an account, and
 * create a new user. Each builds an Arg from its parameters and sends it asynchronously, returning
 * the reply or a LogicError through callbacks.
 */
using System;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private AnonymousHandler anonymousHandler;

		public AnonymousHandler Anonymous
		{
			get { return anonymousHandler ?? (anonymousHandler = new AnonymousHandler(connection)); }
		}

		public class AnonymousHandler
		{
			private readonly ISilvervineConnection connection;

			public AnonymousHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			public void IsAvailableVersionAsync(VersionInfo version, Action<Anonymous_IsAvailableVersion.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Anonymous_IsAvailableVersion.Arg, Anonymous_IsAvailableVersion.Ret>("Anonymous", "IsAvailableVersion", new Anonymous_IsAvailableVersion.Arg(version), callback, errorCallback);
			}

			public void SubmitEntryTicketAsync(string accountId, string entryTicket, Action<Anonymous_SubmitEntryTicket.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Anonymous_SubmitEntryTicket.Arg, Anonymous_SubmitEntryTicket.Ret>("Anonymous", "SubmitEntryTicket", new Anonymous_SubmitEntryTicket.Arg(accountId, entryTicket), callback, errorCallback);
			}

			/// <summary>
			/// Every profile and device parameter is passed positionally into the Arg constructor
			/// in the same order, so any change to this parameter list must match the Arg's
			/// signature.
			/// </summary>
			public void NewUserAsync(LoginType type, string accountId, string token, string name, string profileImage, string welvivik, string locale, string version, string country, string osType, string osVersion, string market, string deviceInfo, EvtaRel.TimezoneOffset timezoneOffset, string adid, Action<Anonymous_NewUser.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Anonymous_NewUser.Arg, Anonymous_NewUser.Ret>("Anonymous", "NewUser", new Anonymous_NewUser.Arg(type, accountId, token, name, profileImage, welvivik, locale, version, country, osType, osVersion, market, deviceInfo, timezoneOffset, adid), callback, errorCallback);
			}
		}
	}
}
