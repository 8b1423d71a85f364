/*
 * Payloads for resuming a story stage. The request names a stage type and stage id, both asserted
 * non-null, and the response carries no data.
 */
using DrasaBex;

namespace ClientMV.Protocol
{
	public class Story_Resume
	{
		public class Arg : IJsonMessage
		{
			public string stageType;
			public string stageId;
			public Arg(string stageType, string stageId)
			{
				this.stageType = stageType;
				this.stageId = stageId;
				Assert.IsNotNull(stageType, "must not be null: stageType string");
				Assert.IsNotNull(stageId, "must not be null: stageId string");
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
