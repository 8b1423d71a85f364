/*
 * Helpers that read cache-related headers and the status from BestHTTP responses. Each returns a
 * fallback value instead of throwing when the response or header is missing.
 */
using System;
using BestHTTP;

namespace Melvezo
{
	public static class HTTPResponseExtMethod
	{
		public static DateTime GetLastModified(this HTTPResponse response)
		{
			if (response == null)
				return DateTime.MinValue;

			var lastModified = response.GetFirstHeaderValue("last-modified");
			if (lastModified == null)
				return DateTime.MinValue;

			if (DateTime.TryParse(lastModified, out var result) == false)
				return DateTime.MinValue;

			// Parsed times are converted to UTC, and DateTime.MinValue marks an absent or
			// unreadable header.
			return result.ToUniversalTime();
		}

		public static int GetContentLength(this HTTPResponse response)
		{
			if (response == null)
				return -1;

			var contentLength = response.GetFirstHeaderValue("content-length");
			// A null response gives -1; otherwise the header text goes to StringExtMethod.ToInt
			// with -1 as its second argument.
			return StringExtMethod.ToInt(contentLength, -1);
		}
		
		public static bool StatusCodeOK(this HTTPResponse response)
		{
			if (response == null)
				return false;

			var code = response.StatusCode;
			// 304 Not Modified also counts as success.
			return code == 200 || code == 304;
		}

		public static void SetDisableCache(this HTTPRequest request, bool value)
		{
			request.DisableCache = value;
		}
	}
}
