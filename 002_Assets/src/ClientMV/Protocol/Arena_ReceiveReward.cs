/*
 * Empty request to claim an arena reward; the reply carries the user's DocumentPatch and asserts
 * that it is not null.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Silvervine.Core.NET;
using DrasaBex;
using EvtaRel;
using ClientMV;

namespace ClientMV.Protocol
{
	public class Arena_ReceiveReward
	{
		public class Arg : IJsonMessage
		{
			public Arg()
			{
			}
		};

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;
			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		};
	}
}
