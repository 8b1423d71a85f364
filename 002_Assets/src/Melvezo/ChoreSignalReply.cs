namespace Melvezo
{
	/// <summary>
	/// 요청을 보내고 그 응답을 기다리는 신호. 응답이 채워진 요청은 Request.
	/// </summary>
	public class ChoreSignalReply<T> : ChoreSignal where T : RequestBase
	{
		public T Request { get; private set; }

		public ChoreSignalReply(T req, object filter = null)
		{
			IsSharable = true;
			Request = req;
			req.AddReplyCallback(Callback);
			GameSystem.Dispatcher.Request(req, req.ReplyAs, filter);
		}

		public override void Cancel()
		{
			Request.RemoveReplyCallback(Callback);
			base.Cancel();
		}

		private void Callback(RequestBase req)
		{
			Trigger();
		}
	}
}
