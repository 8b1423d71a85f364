/*
 * Wraps BestHTTP for the module's request messages: HEAD probes, file downloads, in-memory loads
 * with an optional cache file, and POSTs. DownloadRequest and LoadRequest run as chores. Each
 * chore first compares the local file's write time with the server's Last-Modified through a HEAD
 * request and uses the local copy when it is not older. Otherwise it issues a GET, writes the
 * result and replies with a LoadSource that tells where the data came from. Progress goes both to
 * each request's callback and to one shared static DownloadProgress message.
 */
using BestHTTP;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Melvezo
{
    public class HttpModule : Module
    {
        //---------------------------------------------------------------------
        // Member : Constant
        //---------------------------------------------------------------------
        const int MARGIN_SECOND = 2;

        #region Message Classes
        //----------------------
        // Message : Request
        //----------------------
        public class HeadRequest : RequestBase
        {
            public string WebPath;

            [Reply] public bool Success;
            /// <summary>
            /// Content length reported by the HEAD response.
            /// </summary>
            [Reply] public int Size;
            [Reply] public DateTime Timestamp;
        }
        public class DownloadRequest : RequestBase
        {
            public string WebPath;
            public string LocalPath;
            public Action<DownloadRequest, long, long> OnProgress;
            /// <summary>
            /// When true and LocalPath exists, a HEAD check can answer LatestCache without
            /// downloading.
            /// </summary>
            public bool LocalAsCache = true;
            /// <summary>
            /// Applies to the GET only; the HEAD uses a fixed 10 second connect timeout.
            /// </summary>
            public int TimeoutSecond = 60;

            [Reply] public LoadSource LoadSource;
            /// <summary>
            /// Bytes written by the GET, or the HEAD content length when the local file was
            /// current; 0 for an empty body.
            /// </summary>
            [Reply] public int Size;

            /// <summary>
            /// Derived from LoadSource, which every failure path sets to None.
            /// </summary>
            public bool Success { get { return LoadSource != LoadSource.None; } }
            public bool FromCache
            {
                get
                {
                    return LoadSource == LoadSource.LatestCache || LoadSource == LoadSource.OfflineCache;
                }
            }
        }
        public class LoadRequest : RequestBase
        {
            public string WebPath;
            public string LocalCachePath;
            /// <summary>
            /// On any failure, read the cache file instead and report OfflineCache.
            /// </summary>
            public bool FallbackToCache;
            public Action<LoadRequest, long, long> OnProgress;
            /// <summary>
            /// When false, the GET result is not saved to LocalCachePath, leaving the caller to
            /// save it.
            /// </summary>
            public bool WriteCache = true;

            [Reply] public LoadSource LoadSource;
            [Reply] public byte[] Data;

            public bool Success { get { return LoadSource != LoadSource.None; } }
            public bool FromCache { get { return LoadSource == LoadSource.LatestCache || LoadSource == LoadSource.OfflineCache; } }
            /// <summary>
            /// Decodes Data on each access; FinishLoadRequest sets Data to null after Reply
            /// returns.
            /// </summary>
            public string UTF8StringData { get { return Encoding.UTF8.GetString(Data); } }
            public string ASCIIStringData { get { return Encoding.ASCII.GetString(Data); } }
        }
        public class PostRequest : RequestBase
        {
            public string WebPath;
            public string Data;
            public Dictionary<string, string> Headers;

            [Reply] public string Output;
            /// <summary>
            /// 0 when the path is empty or no response arrived.
            /// </summary>
            [Reply] public int StatusCode;
        }

        //----------------------
        // Message : Notification
        //----------------------
        public class DownloadProgress : MessageBase
        {
            public string WebPath;
            public long TotalSize;
            public long DownloadedSize;
        }
        #endregion Message Classes

        // Progress Message
        private static DownloadProgress progressMsg = new DownloadProgress();

        public override void Update()
        {
            // ============================
            // Empty
            // ============================
        }

        public override void OnRegistered()
        {
            // ============================
            // Empty
            // ============================
        }
        public override void OnUnregistering()
        {
            // ============================
            // Empty
            // ============================
        }

        #region Handler Functions
        //----------------------
        // Handler : Request
        //----------------------
        [RequestHandler]
        private void RequestHandler(DownloadRequest req)
        {
            // The handler returns at once; the chore replies when its HTTP calls finish.
            new DownloadChore(req).Execute();
        }
        private class DownloadChore : ChoreBase
        {
            DownloadRequest req;

            public DownloadChore(DownloadRequest req_)
            {
                this.req = req_;
            }

            public override IEnumerator Start()
            {
                // A missing path on either side fails immediately with LoadSource None.
                if (req.WebPath.IsNullOrEmpty() || req.LocalPath.IsNullOrEmpty())
                {
                    Debug.LogError("HttpModule.Handler(DownloadRequest): Path Invalid! WebPath: " + req.WebPath + " / LocalPath:" + req.LocalPath);
                    FinishDownloadRequest(LoadSource.None);
                    yield break;
                }

                // ============================
                // Check Local File
                // ============================
                var localFileExist = false;
                var localTime = DateTime.MinValue;
                var webTime = DateTime.MinValue;

                // With LocalAsCache false the HEAD check is skipped and the file is downloaded.
                if (req.LocalAsCache && File.Exists(req.LocalPath))
                {
                    localFileExist = true;
                    localTime = File.GetLastWriteTimeUtc(req.LocalPath);
                }

                // 웹 상대경로 - 웹 절대경로로 변환
                var uri = new Uri(req.WebPath);

                // ============================
                // Check HTTP File Timestamp
                // ============================
                if (localFileExist)
                {
                    // ============================
                    // Request - Head
                    // ============================
                    var headRequest = new BestHTTP.HTTPRequest(uri, BestHTTP.HTTPMethods.Head);
                    headRequest.SetDisableCache(true);
                    headRequest.ConnectTimeout = TimeSpan.FromSeconds(10);
                    yield return WaitFor.Http(headRequest);

                    // A failed HEAD ends the download as None without trying a GET, even though a
                    // local file exists.
                    if (!headRequest.Response.StatusCodeOK() || headRequest.Exception != null)
                    {
                        FinishDownloadRequest(LoadSource.None);
                        yield break;
                    }

                    webTime = headRequest.Response.GetLastModified();
                    // Set here so a LatestCache reply carries the server's size for the caller to
                    // compare.
                    req.Size = headRequest.Response.GetContentLength();

                    // Example: a local file written at T and a server Last-Modified of T+2s gives
                    // T+2 >= T+2, so the local copy is used.
                    if (localTime + TimeSpan.FromSeconds(MARGIN_SECOND) >= webTime)
                    {
                        FinishDownloadRequest(LoadSource.LatestCache);
                        yield break;
                    }
                }

                // ============================
                // Request - Get
                // ============================
                var getRequest = new BestHTTP.HTTPRequest(uri, BestHTTP.HTTPMethods.Get);
                // Timeout for the whole GET, taken from TimeoutSecond.
                getRequest.Timeout = TimeSpan.FromSeconds(req.TimeoutSecond);
                getRequest.SetDisableCache(true);
                getRequest.OnProgress += OnProgress;
                yield return WaitFor.Http(getRequest);

                // ============================
                // Check Response
                // ============================
                if (!getRequest.Response.StatusCodeOK() || getRequest.Exception != null)
                {
                    FinishDownloadRequest(LoadSource.None);
                    yield break;
                }

                // ============================
                // Make File
                // ============================
                req.Size = 0;
                // An empty or missing body writes no file and leaves Size at 0, so any existing
                // local file is left as it was.
                if (getRequest.Response.Data != null && getRequest.Response.Data.Length > 0)
                {
                    // ============================
                    // File Write
                    // ============================
                    FileEx.WriteAllBytes(req.LocalPath, getRequest.Response.Data);
                    req.Size = getRequest.Response.Data.Length;
                }

                // ============================
                // Modify Timestamp
                // ============================
                webTime = getRequest.Response.GetLastModified();
                // Stamping the file with the server's Last-Modified makes the next HEAD comparison
                // use server times rather than the device clock; any exception, including when no
                // file was written, is swallowed.
                try
                {
                    File.SetLastWriteTimeUtc(req.LocalPath, webTime);
                }
                catch
                {

                }

                FinishDownloadRequest(LoadSource.Web);
            }
            /// <summary>
            /// Because of Conditional, calls to this compile only when SUF_DEBUG is defined.
            /// </summary>
            [System.Diagnostics.Conditional("SUF_DEBUG")]
            void PrintErrorAtInvalidParameter(Exception e, DateTime webTime)
            {
                Debug.LogError("LocalPath: " + req.LocalPath + " / Time: " + webTime + " / Exist: " + File.Exists(req.LocalPath));
                Debug.LogError("HttpModule.Handler(DownloadRequest): " + e.Message);
            }
            void OnProgress(BestHTTP.HTTPRequest originalRequest, long downloaded, long fileSize)
            {
                // The caller's callback runs first, then the module-wide broadcast.
                if (req.OnProgress != null)
                {
                    req.OnProgress(req, downloaded, fileSize);
                }

                // The static message is shared, so its fields hold whichever download reported
                // last before each Dispatch.
                progressMsg.WebPath = originalRequest.Uri.AbsoluteUri;
                progressMsg.TotalSize = fileSize;
                progressMsg.DownloadedSize = downloaded;
                progressMsg.Dispatch();
            }
            void FinishDownloadRequest(LoadSource loadSource)
            {
                req.LoadSource = loadSource;
                req.Reply();
            }
        }

        [RequestHandler]
        private IEnumerator RequestHandler(HeadRequest req)
        {
            // ============================
            // Check Path
            // ============================
            if (req.WebPath.IsNullOrEmpty())
            {
                Debug.LogError("HttpModule.Handler(): Path Invalid! WebPath is Null or Empty");
                req.Success = false;
                req.Reply();
                yield break;
            }


            var uri = new Uri(req.WebPath);

            // ============================
            // Request - Head
            // ============================
            var headRequest = new BestHTTP.HTTPRequest(uri, BestHTTP.HTTPMethods.Head);
            headRequest.SetDisableCache(true);
            var w = WaitFor.Http(headRequest);
            yield return w;

            // ============================
            // Reply to Sender
            // ============================
            if (!w.Response.StatusCodeOK() || w.Request.Exception != null)
            {
                // Non-OK status or an exception leaves Size and Timestamp unset.
                req.Success = false;
                req.Reply();
                yield break;
            }

            req.Success = true;
            req.Size = w.Response.GetContentLength();
            req.Timestamp = w.Response.GetLastModified();
            req.Reply();
        }

        [RequestHandler]
        private void RequestHandler(LoadRequest req)
        {
            new LoadChore(req).Execute();
        }
        private class LoadChore : ChoreBase
        {
            private LoadRequest req;
            public LoadChore(LoadRequest req_)
            {
                this.req = req_;
            }

            public override IEnumerator Start()
            {
                // ============================
                // Check Local File
                // ============================
                var cacheExist = false;
                var cacheTime = DateTime.MinValue;
                // An empty LocalCachePath means there is no cache, so the chore goes straight to
                // GET.
                if (!req.LocalCachePath.IsNullOrEmpty() && File.Exists(req.LocalCachePath))
                {
                    cacheExist = true;
                    cacheTime = File.GetLastWriteTimeUtc(req.LocalCachePath);
                }

                // 웹 상대경로 - 웹 절대경로로 변환
                var uri = new Uri(req.WebPath);

                // ============================
                // Check HTTP File Timestamp
                // ============================
                if (cacheExist)
                {
                    // ============================
                    // Request - Head
                    // ============================
                    var headRequest = new BestHTTP.HTTPRequest(uri, BestHTTP.HTTPMethods.Head);
                    headRequest.SetDisableCache(true);
                    var headWait = WaitFor.Http(headRequest);
                    yield return headWait;

                    // A HEAD failure ends as None; FinishLoadRequest may then substitute the cache
                    // file.
                    if (!headWait.Response.StatusCodeOK() || headRequest.Exception != null)
                    {
                        FinishLoadRequest(LoadSource.None);
                        yield break;
                    }

                    var webTime = headWait.Response.GetLastModified();

                    // The cache is current, so it is read from disk instead of downloading.
                    if (cacheTime + TimeSpan.FromSeconds(MARGIN_SECOND) >= webTime)
                    {
                        req.Data = File.ReadAllBytes(req.LocalCachePath);

                        FinishLoadRequest(LoadSource.LatestCache);
                        yield break;
                    }
                }

                // ============================
                // Request - Get
                // ============================
                var getRequest = new BestHTTP.HTTPRequest(uri, BestHTTP.HTTPMethods.Get);
                // BestHTTP's own cache is left enabled for this GET, unlike the other requests in
                // this module.
                getRequest.SetDisableCache(false);
                getRequest.OnProgress += OnProgress;
                var w = WaitFor.Http(getRequest);
                yield return w;

                // ============================
                // Check Response
                // ============================
                if (!getRequest.Response.StatusCodeOK() || getRequest.Exception != null)
                {
                    FinishLoadRequest(LoadSource.None);
                    yield break;
                }

                // ============================
                // Save Data
                // ============================
                req.Data = getRequest.Response.Data;
                // The cache file is written only when requested, when a path is given and when the
                // body is non-empty.
                if (req.WriteCache && !req.LocalCachePath.IsNullOrEmpty() && req.Data != null && req.Data.Length > 0)
                {
                    // ============================
                    // File Write
                    // ============================
                    FileEx.WriteAllBytes(req.LocalCachePath, req.Data);
                }

                // ============================
                // Reply to Sender
                // ============================
                FinishLoadRequest(LoadSource.Web);
            }
            void OnProgress(BestHTTP.HTTPRequest originalRequest, long downloaded, long fileSize)
            {
                if (req.OnProgress != null)
                {
                    req.OnProgress(req, downloaded, fileSize);
                }

                progressMsg.WebPath = originalRequest.Uri.AbsoluteUri;
                progressMsg.TotalSize = fileSize;
                progressMsg.DownloadedSize = downloaded;
                progressMsg.Dispatch();
            }
            void FinishLoadRequest(LoadSource loadSource)
            {
                // Set first because the fallback test below reads Success from LoadSource.
                req.LoadSource = loadSource;

                // 서버 버전 비교 실패 시 Cache 정보라도 넘겨줌
                if (!req.Success && req.FallbackToCache && !req.LocalCachePath.IsNullOrEmpty() && File.Exists(req.LocalCachePath))
                {
                    // The fallback covers any failure, including a failed HEAD or GET; the caller
                    // gets the cached bytes with OfflineCache.
                    req.Data = File.ReadAllBytes(req.LocalCachePath);
                    req.LoadSource = LoadSource.OfflineCache;
                }

                req.Reply();
                // Data is dropped once Reply returns, so the request no longer holds the bytes.
                req.Data = null;
            }
        }

        [RequestHandler]
        private IEnumerator RequestHandler(PostRequest req)
        {
            // ============================
            // Check Path
            // ============================
            if (req.WebPath.IsNullOrEmpty())
            {
                Debug.LogError("HttpModule.Handler(): Path Invalid! WebPath is Null or Empty");
                req.StatusCode = 0;
                req.Output = string.Empty;
                req.Reply();
                yield break;
            }


            var uri = new Uri(req.WebPath);

            // ============================
            // Request - Post
            // ============================
            var request = new BestHTTP.HTTPRequest(uri, BestHTTP.HTTPMethods.Post);
            request.SetDisableCache(true);

            // ============================
            // Add Headers
            // ============================
            if (req.Headers != null)
            {
                foreach (var pair in req.Headers)
                {
                    // Headers with an empty key or value are skipped.
                    if (pair.Key.IsNullOrEmpty() || pair.Value.IsNullOrEmpty())
                        continue;

                    request.SetHeader(pair.Key, pair.Value);
                }
            }

            // The body is the UTF-8 encoding of Data.
            request.RawData = Encoding.UTF8.GetBytes(req.Data);

            var w = WaitFor.Http(request);
            yield return w;

            // ============================
            // Reply to Sender
            // ============================
            if (!w.Response.StatusCodeOK() || w.Request.Exception != null)
            {
                // A failed response keeps its status code for the caller; with no response the
                // code is 0.
                req.StatusCode = w.Response == null ? 0 : w.Response.StatusCode;
                req.Output = string.Empty;
                req.Reply();
                yield break;
            }

            req.StatusCode = w.Response.StatusCode;
            // The response body is decoded as UTF-8 text.
            req.Output = Encoding.UTF8.GetString(w.Response.Data);
            req.Reply();
        }

        #endregion Handler Functions
    }
}
