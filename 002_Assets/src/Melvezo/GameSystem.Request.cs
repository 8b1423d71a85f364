namespace Melvezo
{
	/// <summary>
	/// GameSystem 의 요청 부분.
	/// </summary>
	public static partial class GameSystem
	{
		public static bool Request(RequestBase req, object replyAs = null, object filter = null)
		{
			return Dispatcher.Request(req, replyAs, filter);
		}
	}
}
