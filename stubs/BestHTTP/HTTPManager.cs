// Stands in for Best HTTP (BestHTTP.HTTPManager): sends requests on System.Net.Http and hands the answers back
// on the frame loop (through HTTPUpdateDelegator), as the Unity plugin calls its callbacks on the main thread.
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public static class HTTPManager
    {
        static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        static readonly ConcurrentQueue<HTTPRequest> finished = new ConcurrentQueue<HTTPRequest>();
        static HTTPUpdateDelegator delegator;

        public static void SendRequest(HTTPRequest request)
        {
            if (delegator == null)
            {
                var go = new GameObject("HTTP Update Delegator");
                UnityEngine.Object.DontDestroyOnLoad(go);
                delegator = go.AddComponent<HTTPUpdateDelegator>();
            }
            Task.Run(() => Run(request));
        }

        static async Task Run(HTTPRequest request)
        {
            try
            {
                using (var message = new HttpRequestMessage(new HttpMethod(request.MethodType.ToString().ToUpperInvariant()), request.Uri))
                using (var cancel = new CancellationTokenSource(request.ConnectTimeout + request.Timeout))
                {
                    if (request.RawData != null) message.Content = new ByteArrayContent(request.RawData);
                    foreach (var header in request.Headers)
                    {
                        if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                            message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    using (var answer = await client.SendAsync(message, cancel.Token).ConfigureAwait(false))
                    {
                        var response = new HTTPResponse { StatusCode = (int)answer.StatusCode };
                        foreach (var header in answer.Headers) response.AddHeader(header.Key, header.Value);
                        foreach (var header in answer.Content.Headers) response.AddHeader(header.Key, header.Value);
                        response.Data = await answer.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        request.Response = response;
                    }
                }
            }
            catch (Exception e)
            {
                request.Exception = e;
            }
            finished.Enqueue(request);
        }

        // Called each frame by HTTPUpdateDelegator: progress, then the finished callback.
        internal static void OnUpdate()
        {
            while (finished.TryDequeue(out var request))
            {
                var data = request.Response?.Data;
                // Progress fires once, after the body is complete, with downloaded and total both
                // equal to its length; Best HTTP reports download progress while the body arrives.
                if (data != null) request.OnProgress?.Invoke(request, data.Length, data.Length);
                request.Callback?.Invoke(request, request.Response);
            }
        }
    }
}
