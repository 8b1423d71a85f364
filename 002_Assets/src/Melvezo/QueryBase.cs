namespace Melvezo
{
	/// <summary>
	/// 바로 답을 받는 메시지. Query() 는 디스패치하고, bool 핸들러가 [QueryReply] 필드를 채우고 true 를 돌려주면 true.
	/// </summary>
	public abstract class QueryBase : MessageBase
	{
		public bool Query(object filter = null)
		{
			return GameSystem.Dispatch(this, filter);
		}
	}
}
