/*
 * Test-only request that forces the document log to be written to the database; Ret reports only a
 * success flag.
 */
using DrasaBex;

// [TESTING] DocumentLogを強制的にDBへ書き出す
namespace ClientMV.Protocol
{
	public class Testing_DumpDocumentLog
	{
		public class Arg : IJsonMessage
		{

			public Arg()
			{
			}
		}

		public class Ret : IJsonMessage
		{
			// 成功したかどうか
			public bool success;

			public Ret(bool success)
			{
				this.success = success;
			}
		}
	}
}
