namespace ClientMV.Protocol
{
	/// <summary>
	/// 서버 RPC 호출. 카테고리마다 Handler 가 있고 (SilvervineRPC.&lt;카테고리&gt;.cs),
	/// Handler 의 메서드는 &lt;카테고리&gt;_&lt;메서드&gt;.Arg 를 만들어 연결로 보내고 Ret 또는 LogicError 를 돌려줍니다.
	/// </summary>
	public partial class SilvervineRPC
	{
		private readonly ISilvervineConnection connection;

		public SilvervineRPC(ISilvervineConnection connection)
		{
			this.connection = connection;
		}
	}
}
