/*
 * Test-only request that adds guild contribution by an int amount; the Ret has no fields, so no
 * patch is returned.
 */
using DrasaBex;

// [TESTING] ギルドへの貢献度を増やす
namespace ClientMV.Protocol
{
	public class Testing_AddGuildExp
	{
		public class Arg : IJsonMessage
		{
			// 数量
			public int amount;

			public Arg(int amount)
			{
				this.amount = amount;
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
