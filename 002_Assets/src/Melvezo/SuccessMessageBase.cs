namespace Melvezo
{
	/// <summary>
	/// 성공 여부를 싣고 디스패치되는 메시지.
	/// </summary>
	public abstract class SuccessMessageBase : MessageBase
	{
		public bool Success;

		/// <summary>
		/// 성공 여부를 싣고 GameSystem 으로 디스패치합니다. 받은 핸들러가 있으면 true.
		/// </summary>
		public bool DispatchResult(bool success)
		{
			Success = success;
			return Dispatch();
		}

		/// <summary> 성공으로 디스패치합니다 </summary>
		public bool DispatchResult()
		{
			return DispatchResult(true);
		}
	}
}
