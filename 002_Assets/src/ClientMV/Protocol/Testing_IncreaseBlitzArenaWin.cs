/*
 * Declares the message types for Testing_IncreaseBlitzArenaWin. The request is empty; the reply
 * carries a user DocumentPatch.
 */
using Sv = DrasaBex;
using Data = ClientMV.Data;

namespace ClientMV.Protocol
{
	public class Testing_IncreaseBlitzArenaWin
	{
		public class Arg : Sv.IJsonMessage
		{
		}

		public class Ret : Sv.IJsonMessage
		{
			public Sv.DocumentPatch userPatch;

			public Ret(Sv.DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
                // The field is assigned before the not-null assert runs.
                Sv.Assert.IsNotNull(userPatch, "must not be null: userPatch " + "DocumentPatch");
 			}
		}
	}
}
