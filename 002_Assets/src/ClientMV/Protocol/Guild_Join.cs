/*
 * Request to join a guild by a non-null account string. The reply carries a DocumentTableResync
 * list, which is also asserted non-null.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Silvervine.Core.NET;
using DrasaBex;
using EvtaRel;
using ClientMV;

namespace ClientMV.Protocol
{
	public class Guild_Join
	{

		public class Arg : IJsonMessage
		{
			public string account;
			public Arg(string account)
			{
				this.account = account;
				Assert.IsNotNull(account, "must not be null: account string");
			}
		};

		public class Ret : IJsonMessage
		{
			public DocumentTableResync resyncList;
			public Ret(DocumentTableResync resyncList)
			{
				this.resyncList = resyncList;
				Assert.IsNotNull(resyncList, "must not be null: resyncList DocumentTableResync");
			}
		};
	}
}
