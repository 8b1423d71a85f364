namespace Melvezo
{
	/// <summary>
	/// 그 자리에서 답을 받는 메시지. [Handler] 메서드가 [QueryReply] 필드를 채우고, bool 을 돌려주는 핸들러는 답했는지를 돌려줍니다.
	/// </summary>
	public abstract class QueryBase : MessageBase
	{
		/// <summary>
		/// 질의를 디스패치합니다. 답한 핸들러가 있으면 true.
		/// </summary>
		public bool Query(object filter = null)
		{
			return GameSystem.Dispatch(this, filter);
		}
	}
}
