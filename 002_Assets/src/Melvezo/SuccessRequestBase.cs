namespace Melvezo
{
	/// <summary>
	/// 성공 여부를 응답하는 요청.
	/// </summary>
	public abstract class SuccessRequestBase : RequestBase
	{
		[Reply] public bool Success;

		/// <summary>
		/// 성공 여부를 채워 답합니다. 답을 받은 [ReplyHandler] 가 있으면 true.
		/// </summary>
		public bool ReplyResult(bool success)
		{
			Success = success;
			return Reply();
		}
	}
}
