// Stands in for Best HTTP (BestHTTP.HTTPRequest): one request; Send() starts it and Callback gets the answer on a later frame.
using System;
using System.Collections.Generic;

namespace BestHTTP
{
    public class HTTPRequest
    {
        public Uri Uri { get; }
        public HTTPMethods MethodType { get; }
        public OnRequestFinishedDelegate Callback;
        public OnDownloadProgressDelegate OnProgress;
        public TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);
        public TimeSpan Timeout = TimeSpan.FromSeconds(60);
        public bool DisableCache;
        public byte[] RawData;
        public HTTPResponse Response { get; internal set; }
        public Exception Exception { get; internal set; }

        internal readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public HTTPRequest(Uri uri, HTTPMethods methodType)
        {
            Uri = uri;
            MethodType = methodType;
        }

        public void SetHeader(string name, string value)
        {
            Headers[name] = value;
        }

        public HTTPRequest Send()
        {
            HTTPManager.SendRequest(this);
            return this;
        }
    }
}
