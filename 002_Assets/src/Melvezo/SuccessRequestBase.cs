namespace Melvezo
{
	/// <summary>
	/// 성공 여부를 응답하는 요청.
	/// </summary>
	public abstract class SuccessRequestBase : RequestBase
	{
		[Reply] public bool Success;

		/// <summary>
		/// Success 를 정해 답합니다.
		/// </summary>
		public bool ReplyResult(bool success)
		{
			Success = success;
			return Reply();
		}
	}
}
