/*
 * Turns an HTTP request into a shareable chore signal. The request is sent at construction, and
 * the signal triggers once when its callback delivers the response.
 */
using BestHTTP;

namespace Melvezo
{
	public class ChoreSignalHTTP : ChoreSignal
	{
		public HTTPRequest Request;
		public HTTPResponse Response;

		public ChoreSignalHTTP(HTTPRequest request): base()
		{
			IsSharable = true;

			Request = request;
			request.Callback += Callback;
			request.Send();
		}

		private void Callback(HTTPRequest request, HTTPResponse response)
		{
			Request = request;
			Response = response;

			request.Callback -= Callback;

			Trigger();
		}

		public override void Cancel()
		{
			if (Request != null)
			{
				Request.Callback -= Callback;
			}
			base.Cancel();
		}
	}
}
