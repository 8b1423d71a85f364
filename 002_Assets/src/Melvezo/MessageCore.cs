namespace Melvezo
{
	/// <summary>
	/// 디스패처와 시리얼라이저가 다루는 모든 메시지의 바탕.
	/// </summary>
	public abstract class MessageCore
	{
	}
}
