namespace Melvezo
{
	/// <summary>
	/// GameSystem 으로 디스패치되는 메시지. [Handler] 메서드가 이 메시지를 인자로 받습니다.
	/// </summary>
	public abstract class MessageBase : MessageCore
	{
		/// <summary>
		/// GameSystem 으로 디스패치합니다. 받은 핸들러가 있으면 true.
		/// </summary>
		public bool Dispatch(object filter = null)
		{
			Filter = filter;
			return GameSystem.Dispatch(this, filter);
		}

		/// <summary>
		/// time 초 뒤에 디스패치합니다.
		/// </summary>
		public void DelayedDispatch(float time, object filter = null)
		{
			GameSystem.DelayedDispatch(time, this, filter);
		}
	}
}
