namespace DrasaBex
{
	/// <summary>
	/// RPC 의 인자(Arg)와 결과(Ret) 메시지. Json 으로 직렬화되어 서버와 주고받습니다.
	/// </summary>
	public interface IJsonMessage
	{
	}
}
