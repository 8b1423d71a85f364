namespace Melvezo
{
	/// <summary>
	/// 성공 여부를 알리는 메시지.
	/// </summary>
	public abstract class SuccessMessageBase : MessageBase
	{
		public bool Success;

		/// <summary>
		/// 성공 여부를 담아 디스패치합니다. 받은 핸들러가 있으면 true.
		/// </summary>
		public bool DispatchResult(bool success, object filter = null)
		{
			Success = success;
			return Dispatch(filter);
		}
	}
}
