/*
 * Payloads for the ResetTrial request: an empty request and a response holding a user document
 * patch asserted non-null.
 */
using DrasaBex;

namespace ClientMV.Protocol
{
	public class Story_ResetTrial
	{
		public class Arg : IJsonMessage
		{
			public Arg()
			{
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;
			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}
}
