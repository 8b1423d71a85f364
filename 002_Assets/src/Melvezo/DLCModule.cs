/*
 * Downloads, checks and tracks content packs stored under the app's persistent data folder. A
 * LoadRequest creates a LoadedDLC entry and a LoadingChore. The chore fetches the pack's List.txt
 * through HttpModule, parses it into the pack's meta and downloads each listed file into the pack
 * folder. It then replies to every request that joined it, and LoadingFinished drops failed packs
 * so a later request can retry. A marker file records that the contents once downloaded
 * completely, which lets later runs skip the download or load offline. ProbeRequest compares the
 * server's list with local files via VerifyRequest to report what an update would fetch.
 */
using BestHTTP;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

namespace Melvezo
{
    public class DLCModule : Module
    {
        //---------------------------------------------------------------------
        // Member : Constant
        //---------------------------------------------------------------------
        const string DOWNLOADED_FILENAME = "Download.done";

        //---------------------------------------------------------------------
        // Read-Only Member
        //---------------------------------------------------------------------
        public string BasePath
        {
            get
            {
                // With the default BaseFolder this is the persistent data path plus "DLC"; each
                // pack gets a subfolder named after the pack.
                return UnityPath.PlatformCombine(Application.persistentDataPath, BaseFolder);
            }
        }

        //---------------------------------------------------------------------
        // Member Variable
        //---------------------------------------------------------------------
        public string BaseFolder = "DLC";
        /// <summary>
        /// Packs by name, including ones still loading, so IsLoadedQuery and repeated LoadRequests
        /// see an entry as soon as its load begins; LoadingFinished removes entries whose load
        /// failed.
        /// </summary>
        public Dictionary<string, LoadedDLC> DLCs = new Dictionary<string, LoadedDLC>();
        /// <summary>
        /// Running load chores by pack name; a LoadRequest for a name found here joins that chore
        /// instead of starting a second one.
        /// </summary>
        Dictionary<string, LoadingChore> loadings = new Dictionary<string, LoadingChore>();

        //---------------------------------------------------------------------
        // Handler : LifecycleExtMethod
        //---------------------------------------------------------------------
        public override void OnRegistered()
        {
            // =====
            // Empty
            // =====
        }
        public override void OnUnregistering()
        {
            // =====
            // Empty
            // =====
        }

        //---------------------------------------------------------------------
        // Handler : Request
        //---------------------------------------------------------------------
        public class LoadRequest : SuccessRequestBase
        {
            public string DLCName;
            /// <summary>
            /// Base URL of the pack; "List.txt" and each listed file path are combined onto it.
            /// </summary>
            public string SourceWebPath;

            [Reply] public LoadedDLC DLC;
        }
        public class ProbeRequest : SuccessRequestBase
        {
            public string DLCName;
            public string SourceWebPath;

            /// <summary>
            /// Sum of the sizes in UpdatedFiles, i.e. the bytes a full update would fetch.
            /// </summary>
            [Reply] public long UpdatedFilesTotalSize;
            [Reply] public List<DLCMetaFile.ContentFile> UpdatedFiles;
            [Reply] public List<DLCMetaFile.ContentFile> UpToDateFiles;
        }
        public class RenewRequest : SuccessRequestBase
        {
            public ProbeRequest ProbeRequest;

            [Reply] public LoadedDLC DLC;
        }
        public class VerifyRequest : SuccessRequestBase
        {
            public string DLCName;
            /// <summary>
            /// When false, verification checks only existence and size; when true it also reads
            /// each file and compares its MD5 hex string against the list.
            /// </summary>
            public bool CheckHash = false;

            [Reply] public List<DLCMetaFile.ContentFile> ValidFiles;
            [Reply] public List<DLCMetaFile.ContentFile> InvalidFiles;
        }
        public class IsLoadedQuery : QueryBase
        {
            public string DLCName;

            /// <summary>
            /// Set only when the named pack has an entry in DLCs, which may still be in the Loading
            /// state.
            /// </summary>
            public LoadedDLC DLC;
        }

        //---------------------------------------------------------------------
        // Handler : Message
        //---------------------------------------------------------------------
        public class DownloadProgress : MessageBase
        {
            public LoadedDLC DLC;
            /// <summary>
            /// One-based index of the file being fetched; DownloadedSize is the bytes of finished
            /// files plus the current file's progress.
            /// </summary>
            public int CurrentFileSequence;
            public int TotalFileCount;
            public long DownloadedSize;
            public long TotalSize;
        }
        public class Loaded : MessageBase
        {
            public bool Success;
            public LoadedDLC DLC;
        }

        //---------------------------------------------------------------------
        // Handler : Idle Chores
        //---------------------------------------------------------------------
        private class LoadingChore : ChoreBase
        {
            public LoadedDLC DLC;
            List<LoadRequest> requests = new List<LoadRequest>();

            /// <summary>
            /// The request that started the load is queued first; later ones join through
            /// AddRequest and all receive the same reply in Finish.
            /// </summary>
            public LoadingChore(LoadedDLC dlc, LoadRequest req)
            {
                this.DLC = dlc;
                this.requests.Add(req);
            }

            public override IEnumerator Start()
            {
                // =========================
                // Try Download List.txt
                // =========================
                var listReq = new HttpModule.LoadRequest();
                listReq.WebPath = UnityPath.WebCombine(DLC.SourceWebPath, "List.txt");
                listReq.LocalCachePath = DLC.Meta.Path;
                // HttpModule does not save List.txt itself; this chore writes it only in the Web
                // branch. FallbackToCache makes a failed server check still return the saved list
                // as OfflineCache.
                listReq.WriteCache = false;
                listReq.FallbackToCache = true;

                yield return WaitFor.Reply(listReq);

                // =============================
                // Loading List.txt : From Web
                // =============================
                if (listReq.LoadSource == LoadSource.Web)
                {
                    // Clear the completion marker before any content is fetched. If the download
                    // fails part way, a later run that gets this list as LatestCache finds no
                    // marker and downloads again instead of trusting stale files.
                    SetDownloadedMark(false);
                    // The new list is saved before parsing; its fresh write time makes the next
                    // HttpModule check report it as LatestCache while the server copy is
                    // unchanged.
                    FileEx.WriteAllBytes(listReq.LocalCachePath, listReq.Data);
                    IOSDeviceEx.SetNoBackupFlag(listReq.LocalCachePath);

                    // A parse failure or an empty file list fails the whole load.
                    if (!ParseList(listReq.UTF8StringData))
                    {
                        Finish(LoadedDLC.LoadState.Failed);
                        yield break;
                    }

                    yield return DownloadContents();
                    if (!downloadContentsSuccess)
                    {
                        Finish(LoadedDLC.LoadState.Failed);
                        yield break;
                    }

                    Finish(LoadedDLC.LoadState.LoadedUpToDate);
                }

                // ==================================
                // Loading List.txt : From Cache
                // ==================================
                else if (listReq.LoadSource == LoadSource.LatestCache)
                {
                    // The server list matches the saved one. Contents are downloaded again only
                    // when the marker is missing; otherwise the pack counts as up to date without
                    // any transfer.
                    if (!ParseList(listReq.UTF8StringData))
                    {
                        Finish(LoadedDLC.LoadState.Failed);
                        yield break;
                    }

                    if (!GetDownloadedMark())
                    {
                        yield return DownloadContents();
                        if (!downloadContentsSuccess)
                        {
                            Finish(LoadedDLC.LoadState.Failed);
                            yield break;
                        }
                    }

                    Finish(LoadedDLC.LoadState.LoadedUpToDate);
                }

                // ======================================
                // Loading List.txt : From Offline Cache
                // ======================================
                else if (listReq.LoadSource == LoadSource.OfflineCache)
                {
                    // The server could not be checked but a saved list exists. The pack is usable
                    // only if an earlier download completed, and it is marked Loaded rather than
                    // LoadedUpToDate because freshness is unknown.
                    if (!ParseList(listReq.UTF8StringData))
                    {
                        Finish(LoadedDLC.LoadState.Failed);
                        yield break;
                    }

                    if (!GetDownloadedMark())
                    {
                        Finish(LoadedDLC.LoadState.Failed);
                        yield break;
                    }

                    Finish(LoadedDLC.LoadState.Loaded);
                }

                // =============================
                // Loading List.txt : None
                // =============================
                else if (listReq.LoadSource == LoadSource.None)
                {
                    // Neither the server nor a saved list gave data, so the load fails.
                    Finish(LoadedDLC.LoadState.Failed);
                }
            }

            public void AddRequest(LoadRequest req)
            {
                requests.Add(req);
            }

            //------------------
            // Stage
            //------------------
            bool downloadContentsSuccess = false;
            /// <summary>
            /// Bytes of files already finished in this pass, summed from each DownloadRequest.Size.
            /// </summary>
            int downloadedFileSize = 0;
            /// <summary>
            /// One message object reused for every progress dispatch of this chore.
            /// </summary>
            DownloadProgress progressMsg = new DownloadProgress();
            IEnumerator DownloadContents()
            {
                // Reset so that every early yield break below leaves the pass marked as failed.
                downloadContentsSuccess = false;
                downloadedFileSize = 0;

                progressMsg.DLC = this.DLC;
                progressMsg.TotalFileCount = DLC.Meta.Files.Count;
                progressMsg.TotalSize = DLC.TotalSize;

                var idx = 0;
                foreach (var file in DLC.Meta.Files)
                {
                    progressMsg.CurrentFileSequence = idx + 1;
                    progressMsg.DownloadedSize = downloadedFileSize;
                    // Dispatched before each file, so listeners see the file count advance even
                    // when a file needs no transfer.
                    progressMsg.Dispatch(DLC.Def.Name);

                    // Reject any listed path that resolves outside the pack folder before anything
                    // is written to it.
                    if (!IsInsideDLCFolder(file.FullPath))
                    {
                        Debug.LogError("LoadingChore.DownloadContents(): Invalid Path: " + file.FullPath);
                        yield break;
                    }

                    var req = new HttpModule.DownloadRequest();
                    // LocalAsCache stays at its default true, so HttpModule can answer LatestCache
                    // without a GET for files whose local write time is not older than the
                    // server's; Size then comes from the HEAD content length.
                    req.LocalPath = file.FullPath;
                    req.WebPath = UnityPath.WebCombine(DLC.SourceWebPath, file.Path);
                    // The timeout set next is one second per 30720 bytes with a 60 second floor: a
                    // 3,072,000 byte file gets 100 seconds, and a 1,000,000 byte file gets max(60,
                    // 32) = 60.
                    req.OnProgress = OnProgress;
                    // 타임아웃 : 10Mb를 5분에 받을 수 있다고 가정
                    req.TimeoutSecond = Mathf.Max(60, file.Size / 30720);
                    yield return WaitFor.Reply(req);

                    if (!req.Success)
                    {
                        Debug.LogError("LoadingChore.DownloadContents(): Connection Failed: " + file.FullPath);
                        yield break;
                    }
                    else if (req.Size != file.Size)
                    {
                        // Any difference from the listed size fails the pass; content is not
                        // hashed here.
                        Debug.LogError("LoadingChore.DownloadContents(): Size Mismatch: " + file.FullPath + " / " + req.Size + " / " + file.Size);
                        yield break;
                    }

                    IOSDeviceEx.SetNoBackupFlag(req.LocalPath);

                    downloadedFileSize += req.Size;
                    ++idx;
                }

                // Written only after every file passed, so the marker means the last full pass
                // completed.
                SetDownloadedMark(true);
                downloadContentsSuccess = true;
            }
            void OnProgress(HttpModule.DownloadRequest downloadRequest, long downloaded, long fileSize)
            {
                // Adds the current file's bytes to the finished total; e.g. 4,000,000 bytes
                // already done plus 500,000 of this file reports 4,500,000 against TotalSize.
                progressMsg.DownloadedSize = downloadedFileSize + downloaded;
                progressMsg.Dispatch(DLC.Def.Name);
            }
            bool ParseList(string listContent)
            {
                // ==============
                // Parse List
                // ==============
                var success = DLC.Meta.Parse(listContent);
                if (!success)
                    return false;

                // TotalSize is recomputed from the parsed sizes so progress totals match this
                // list.
                DLC.TotalSize = 0;
                var contents = DLC.Meta.Files;
                for (var i = 0; i < contents.Count; ++i)
                {
                    DLC.TotalSize += contents[i].Size;
                }

                // A list with no files counts as a failure.
                return (contents.Count > 0);
            }
            void Finish(LoadedDLC.LoadState state)
            {
                DLC.State = state;
                // IsLoaded decides success for every waiting request and for the Loaded message
                // alike.
                var success = DLC.IsLoaded;

                for (int i = 0; i < requests.Count; ++i)
                {
                    var req = requests[i];
                    req.Success = success;
                    req.DLC = this.DLC;
                    req.Reply();
                }
                // Cleared so that each request is replied to once.
                requests.Clear();

                // Loaded is dispatched on failure too, with Success false.
                var msg = new Loaded();
                msg.Success = success;
                msg.DLC = this.DLC;
                msg.Dispatch(DLC.Def.Name);
            }

            //------------------
            // Utility
            //------------------
            void SetDownloadedMark(bool set)
            {
                var path = GetDownloadedFilePath();
                if (set)
                {
                    // The text is arbitrary; only the file's existence is checked.
                    FileEx.WriteAllText(path, "Done.");
                    IOSDeviceEx.SetNoBackupFlag(path);
                }
                else
                {
                    FileEx.Delete(path);
                }
            }
            bool GetDownloadedMark()
            {
                return File.Exists(GetDownloadedFilePath());
            }
            string GetDownloadedFilePath()
            {
                return UnityPath.PlatformCombine(DLC.Def.Path, DOWNLOADED_FILENAME);
            }
            bool IsInsideDLCFolder(string path)
            {
                if (string.IsNullOrEmpty(path))
                    return false;
                // The root gets a trailing separator so a sibling folder like "PackA2" is not
                // accepted as inside "PackA". GetFullPath resolves ".." segments before the
                // case-sensitive ordinal prefix test.
                var root = Path.GetFullPath(DLC.Def.Path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                var full = Path.GetFullPath(path);
                return full.StartsWith(root, System.StringComparison.Ordinal);
            }
        }

        //---------------------------------------------------------------------
        // Utility
        //---------------------------------------------------------------------
        public static LoadRequest MakeBundleLoadRequest(string webPath)
        {
            // Returns null when no BundleModule is registered, so callers must check the result.
            var bundleModule = GameSystem.FindModule<BundleModule>();
            if (bundleModule == null)
            {
                Debug.LogError("DLCModule.MakeBundleLoadRequest(): No Bundle Module.");
                return null;
            }

            // ================================
            // Set BundleModule.BasePath
            // ================================
            var platformStr = BundleModule.PlatformString();
            var dlcName = "Bundles-" + platformStr;
            // Points BundleModule at the same folder this module uses for the pack, which holds
            // while BaseFolder keeps its default "DLC".
            bundleModule.BasePath = "DLC/" + dlcName;

            var req = new LoadRequest();
            req.DLCName = dlcName;
            // The source is the platform subfolder of webPath. MakeBundleProbeRequest builds the
            // same name and path, so both requests look at the same pack.
            req.SourceWebPath = UnityPath.WebCombine(webPath, platformStr);
            return req;
        }
        
        public static ProbeRequest MakeBundleProbeRequest(string webPath)
        {
            var platformStr = BundleModule.PlatformString();
            var dlcName = "Bundles-" + platformStr;

            var req = new ProbeRequest();
            req.DLCName = dlcName;
            req.SourceWebPath = UnityPath.WebCombine(webPath, platformStr);
            return req;
        }
        #region Handler Functions
        //----------------------
        // Handler : Query
        //----------------------
        [Handler]
        private bool Handler(IsLoadedQuery query)
        {
            // Any entry counts, including one whose load is still running or that the query finds
            // in the Loading state.
            var dlc = DLCs.GetOrDefault(query.DLCName);
            if (dlc != null)
            {
                query.DLC = dlc;
                return true;
            }
            return false;
        }

        //----------------------
        // Handler : Request
        //----------------------
        [RequestHandler]
        private IEnumerator RequestHandler(ProbeRequest req)
        {
            // ================================
            // Save Probe Result
            // ================================
            req.UpdatedFilesTotalSize = 0;
            // Reply lists are created before any failure exit, so they are non-null on every
            // reply.
            req.UpdatedFiles = new List<DLCMetaFile.ContentFile>();
            req.UpToDateFiles = new List<DLCMetaFile.ContentFile>();

            // ================================
            // Build Definition
            // ================================
            var def = new DLCDef();
            def.Name = req.DLCName;
            def.Path = UnityPath.PlatformCombine(BasePath, req.DLCName);

            // ==========================================
            // Download List.txt from Web
            // ==========================================
            var listReq = new HttpModule.LoadRequest();
            // No LocalCachePath is set, so this fetch goes to the server and never falls back to a
            // saved list.
            listReq.WebPath = UnityPath.WebCombine(req.SourceWebPath, "List.txt");
            yield return WaitFor.Reply(listReq);

            if (!listReq.Success)
            {
                // Failure reply when the server list could not be fetched.
                yield return Exit.ReplyResult(req, false);
            }

            // ================================
            // Read to DLC Meta File
            // ================================
            var serverMeta = DLCMetaFile.FromContent(def, listReq.UTF8StringData);
            if (serverMeta == null)
            {
                yield return Exit.ReplyResult(req, false);
            }

            // ================================
            // Verify Local Files
            // ================================
            var verifyReq = new VerifyRequest();
            verifyReq.DLCName = req.DLCName;
            // Checks size only; the hashes in ValidFiles come from the local list, not from
            // reading files.
            verifyReq.CheckHash = false;
            yield return WaitFor.Reply(verifyReq);

            // No readable local list: every server file is reported as needing download.
            if (!verifyReq.Success)
            {
                foreach (var file in serverMeta.Files)
                {
                    req.UpdatedFilesTotalSize += file.Size;
                    req.UpdatedFiles.Add(file);
                }

                yield return Exit.ReplyResult(req, true);
            }

            // ================================
            // Update Probe Result
            // ================================
            foreach (var file in serverMeta.Files)
            {
                // A file is up to date only if the local list has the same path with equal size
                // and hash. For example, a path present locally whose hash changed on the server
                // goes to UpdatedFiles and adds its size to the total.
                var valid = verifyReq.ValidFiles.FindByKey((e, k) => e.Path == k, file.Path);
                if (valid == null || valid.Size != file.Size || valid.Hash != file.Hash)
                {
                    req.UpdatedFiles.Add(file);
                    req.UpdatedFilesTotalSize += file.Size;
                }
                else
                {
                    req.UpToDateFiles.Add(file);
                }
            }

            req.ReplyResult(true);
        }

        [RequestHandler]
        private void RequestHandler(VerifyRequest req)
        {
            // ================================
            // Build Definition
            // ================================
            var def = new DLCDef();
            def.Name = req.DLCName;
            def.Path = UnityPath.PlatformCombine(BasePath, req.DLCName);

            // ================================
            // Read from Local File
            // ================================
            var localMeta = DLCMetaFile.FromLocal(def);
            // Without a local list there is nothing to verify; reply with failure and leave both
            // lists unset.
            if (localMeta == null)
            {
                req.ReplyResult(false);
                return;
            }

            // ================================
            // Check Local Files
            // ================================
            MD5 md5 = MD5.Create();

            req.ValidFiles = new List<DLCMetaFile.ContentFile>();
            req.InvalidFiles = new List<DLCMetaFile.ContentFile>();

            foreach (var file in localMeta.Files)
            {
                var valid = false;
                if (File.Exists(file.FullPath))
                {
                    // Size is compared first (as an int). Hashing runs only for size matches when
                    // CheckHash is set, and it reads the whole file into memory.
                    var fi = new FileInfo(file.FullPath);
                    // 파일 크기 검사
                    if (file.Size == (int)fi.Length)
                    {
                        // 파일 해시값 검사
                        if (req.CheckHash)
                        {
                            var data = File.ReadAllBytes(file.FullPath);
                            var hash = md5.ComputeHash(data).ToHexString();
                            valid = (file.Hash == hash);
                        }
                        else
                        {
                            valid = true;
                        }
                    }
                }

                if (valid)
                    req.ValidFiles.Add(file);
                else
                    req.InvalidFiles.Add(file);
            }

            // Success here means only that the local list was read; per-file results are in the
            // two lists.
            req.ReplyResult(true);
        }

        [RequestHandler]
        private void RequestHandler(LoadRequest req)
        {
            // =====================
            // Duplicated
            // =====================
            var loading = loadings.GetOrDefault(req.DLCName);
            // A load for this name is running: join it if the source matches, otherwise refuse
            // this request.
            if (loading != null)
            {
                if (loading.DLC.SourceWebPath != req.SourceWebPath)
                {
                    Debug.LogError("DLCModule.RequestHandler(LoadRequest): SourcePath is different: " + req.DLCName + " / " + req.SourceWebPath + " / " + loading.DLC.SourceWebPath);
                    req.Success = false;
                    req.Reply();
                }
                else
                {
                    loading.AddRequest(req);
                }
                return;
            }

            // =====================
            // Already Loaded
            // =====================
            var dlc = DLCs.GetOrDefault(req.DLCName);
            // With no running chore, the existing entry is returned as is without another server
            // check; LoadingFinished already removed entries whose load failed.
            if (dlc != null)
            {
                req.Success = true;
                req.DLC = dlc;
                req.Reply();
                return;
            }

            // =====================
            // New DLC
            // =====================
            var def = new DLCDef();
            def.Name = req.DLCName;
            def.Path = UnityPath.PlatformCombine(BasePath, req.DLCName);

            dlc = new LoadedDLC();
            dlc.Def = def;
            dlc.Meta = new DLCMetaFile(def);
            dlc.SourceWebPath = req.SourceWebPath;
            dlc.State = LoadedDLC.LoadState.Loading;

            // Registered before the chore starts, so queries and requests made during the load see
            // the pack.
            DLCs.Add(dlc.Def.Name, dlc);

            //------------------
            // Begin Download
            //------------------
            loading = new LoadingChore(dlc, req);
            // Subscribed before Execute so the cleanup in LoadingFinished runs however the load
            // ends.
            loading.OnFinished += LoadingFinished;

            // Added before Execute, so requests that arrive during the load join this chore.
            loadings.Add(dlc.Def.Name, loading);
            loading.Execute();
        }
        private void LoadingFinished(Chore chore)
        {
            var loading = chore as LoadingChore;
            // Failed packs are removed so the next LoadRequest for the name starts a fresh load.
            if (!loading.DLC.IsLoaded)
            {
                // 로딩에 실패하면 목록에서 제거
                DLCs.Remove(loading.DLC.Def.Name);
            }

            loadings.Remove(loading.DLC.Def.Name);
        }
        #endregion Handler Functions
    }
}
