using DrasaBex;

namespace ClientMV.Protocol
{
	/// <summary>
	/// 서버 로직이 RPC 요청을 거절했을 때 Ret 대신 오는 메시지.
	/// </summary>
	public class LogicError : IJsonMessage
	{
		public string msg;
	}
}
