using System;

namespace Melvezo
{
	/// <summary>
	/// 메시지를 만들면서 필드를 채우고 그대로 이어 쓰기: new XMessage().Set(m => { m.A = a; }).Dispatch();
	/// </summary>
	public static class MessageBaseEx
	{
		public static T Set<T>(this T message, Action<T> set) where T : MessageBase
		{
			set(message);
			return message;
		}
	}
}
