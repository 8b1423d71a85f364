namespace Melvezo
{
	/// <summary>
	/// 메시지를 디스패치하는 ExitableInstrution. 받은 핸들러가 디스패치한 Chore 를 취소할 수 있습니다.
	/// </summary>
	public class ExitableDispatch : ExitableInstrution
	{
		public MessageBase Message;

		public object Filter;

		public override void Execute()
		{
			MessageBase msg = Message;
			object filter = Filter;
			Message = null;
			Filter = null;
			if (msg != null)
			{
				GameSystem.Dispatcher.Dispatch(null, msg, filter);
			}
		}
	}
}
