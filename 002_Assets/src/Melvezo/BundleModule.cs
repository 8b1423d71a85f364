/*
 * Loads Unity asset bundles from a folder under persistent data and reference-counts them, so that
 * bundles and their dependencies stay loaded while any holder needs them. Initialization reads the
 * platform's AssetBundleManifest and builds one BundleInfo per bundle. Settling loads a bundle
 * after its dependencies, either synchronously (SettleBundle, TrySettleBundleIfNotExists) or
 * through SettleBundleRequest messages, whose handler queues concurrent requests for the same
 * bundle. The load, scene, instantiate and listing requests settle a missing bundle temporarily
 * and release it again after replying. Unsettling decrements the count, and when it reaches zero
 * it unloads the bundle and releases its dependencies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Melvezo
{
    public class BundleModule : Module
    {
        /// <summary>
        /// Per-bundle bookkeeping shared by every settle and release path. An entry exists for each
        /// manifest name from initialization until UnloadAll, and Bundle is non-null only while the
        /// file is loaded.
        /// </summary>
        class BundleInfo
        {
            public string Name;
            public string Path;
            public AssetBundle Bundle;
            /// <summary>
            /// Every bundle this one depends on, directly or indirectly, as the manifest reports
            /// it. The async settle handler takes a reference on each of them, and UnsettleBundle
            /// releases each one once.
            /// </summary>
            public List<string> Dependencies = new List<string>();
            /// <summary>
            /// Only the immediate dependencies; the synchronous settle paths recurse through these
            /// instead of through the full list.
            /// </summary>
            public List<string> DirectDependencies = new List<string>();
            /// <summary>
            /// Number of outstanding holders; a release that brings it to zero unloads the bundle.
            /// It can go below zero for a while when a release arrives during a pending async load
            /// (see ReleaseBundle).
            /// </summary>
            public int RefCount;
            /// <summary>
            /// Set once Assets and ScenePaths have been filled from a loaded bundle. Those lists
            /// stay valid after the bundle is unloaded, so the listing handlers can skip reloading
            /// it.
            /// </summary>
            public bool LoadedOnce;

            public List<string> Assets = new List<string>();
            public List<string> ScenePaths = new List<string>();

            /// <summary>
            /// Settle requests waiting on an in-flight async load. A non-empty list means a load is
            /// in progress; FinishSettleRequest replies to every entry and clears the list.
            /// </summary>
            public List<SettleBundleRequest> Requests = new List<SettleBundleRequest>();
        }

        public bool IsInitialized;
        public string BasePath;
        /// <summary>
        /// The manifest bundle is the file named by PlatformString() inside this folder. Every
        /// other bundle is the file named after the bundle in this same folder.
        /// </summary>
        public string BaseFullPath { get { return UnityPath.PlatformCombine(Application.persistentDataPath, BasePath); } }

        public List<string> BundleNames = new List<string>();
        public List<string> Variants = new List<string>();

        AssetBundleManifest manifest;
        /// <summary>
        /// Keyed by bundle name; this is the one table that every lookup, settle and release path
        /// reads and updates.
        /// </summary>
        Dictionary<string, BundleInfo> bundleInfoes = new Dictionary<string, BundleInfo>();

        public override void OnRegistered()
        {
        }

        public override void Update()
        {
        }

        public override void OnUnregistering()
        {
            UnloadAll();
        }

        /// <summary>
        /// Picks the name of the manifest bundle file for the build target. A WebGL build running
        /// in the editor reuses the Windows name. Any other platform yields null, which makes
        /// initialization report failure.
        /// </summary>
        public static string PlatformString()
        {
            if (UnityPlatform.IsForAndroid)
            {
                return "Android";

            }
            else if (UnityPlatform.IsForWindows)
            {
                return "x64";

            }
            else if (UnityPlatform.IsForIOS)
            {
                return "iOS";

            }
            else if (UnityPlatform.IsForWebGL)
            {
                if (Application.isEditor)
                    return "x64";

                return "WebGL";
            }

            return null;
        }

        /// <summary>
        /// Runs InitializeChore as a coroutine, and the result arrives later as an Initialized
        /// message. Until the manifest is read, every method reports each bundle name as unknown.
        /// </summary>
        public void Initialize()
        {
            Chore.Execute(InitializeChore);
        }

        IEnumerator InitializeChore()
        {
            if (PlatformString() == null)
            {
                new Initialized() {Success = false}.Dispatch();
                yield break;
            }
            string platformDir = UnityPath.PlatformCombine(BaseFullPath, PlatformString());
            // A missing or unreadable manifest bundle leaves assetBundle null, and initialization
            // then ends with Success false.
            AssetBundleCreateRequest bundleOperation = AssetBundle.LoadFromFileAsync(platformDir);
            yield return WaitFor.Async(bundleOperation);
            if (bundleOperation.assetBundle == null)
            {
                new Initialized() {Success = false}.Dispatch();
                yield break;
            }

            // "AssetBundleManifest" is the name Unity gives the manifest asset inside the platform
            // bundle.
            AssetBundleRequest loadOperation = bundleOperation.assetBundle.LoadAssetAsync<AssetBundleManifest>("AssetBundleManifest");
            yield return WaitFor.Async(loadOperation);

            manifest = loadOperation.asset as AssetBundleManifest;
            IsInitialized = (manifest != null);

            // Unload(false) frees the manifest bundle's file but keeps the loaded manifest object
            // usable for the dependency queries below.
            bundleOperation.assetBundle.Unload(false);

            if (IsInitialized)
            {
                BundleNames.Clear();
                BundleNames.AddRange(manifest.GetAllAssetBundles());
                for (int i = 0; i < BundleNames.Count; ++i)
                {
                    string name = BundleNames[i];
                    var info = CreateBundleInfo(name);
                    // The table is not cleared here, so this expects an empty table: either the
                    // first run or a run after UnloadAll. Dictionary.Add throws for a name that is
                    // already present.
                    bundleInfoes.Add(info.Name, info);
                }
            }

            new Initialized() {Success = IsInitialized}.Dispatch();
        }

        public class Initialized : SuccessMessageBase
        {
        }

        /// <summary>
        /// Type filters the asset lookup, and Async chooses LoadAssetAsync over LoadAsset. Success
        /// is true only when an object came back.
        /// </summary>
        public class LoadRequest : RequestBase
        {
            public string BundleName;
            public string AssetName;
            public Type Type;
            public bool Async;

            [Reply]
            public bool Success;
            [Reply]
            public Object Object;
        }

        public class LoadSceneRequest : RequestBase
        {
            public string BundleName;
            public string SceneName;
            public bool Additive;

            [Reply]
            public bool Success;
        }

        /// <summary>
        /// There is no Success field; a null GameObject in the reply means the bundle or the prefab
        /// could not be found or loaded.
        /// </summary>
        public class InstantiateRequest : RequestBase
        {
            public string BundleName;
            public string PrefabName;

            [Reply]
            public GameObject GameObject;
        }

        public class ListAssetsRequest : RequestBase
        {
            public string BundleName;

            [Reply]
            public bool Success;
            [Reply]
            public List<string> AssetNames;
        }

        public class ListScenesRequest : RequestBase
        {
            public string BundleName;

            [Reply]
            public bool Success;
            [Reply]
            public List<string> ScenePaths;
        }

        /// <summary>
        /// When Success is true, one reference on the bundle is held for the requester, who
        /// balances it with UnsettleBundle or an UnsettleBundleCall.
        /// </summary>
        public class SettleBundleRequest : RequestBase
        {
            public string BundleName;

            [Reply]
            public bool Success;
        }

        /// <summary>
        /// Fire-and-forget release message; the handler drops one reference on the named bundle.
        /// </summary>
        public class UnsettleBundleCall : MessageBase
        {
            public string BundleName;
        }

        /// <summary>
        /// Never loads the bundle itself. It returns null when the name is unknown (logged) or when
        /// the bundle is not currently settled (not logged).
        /// </summary>
        public T LoadAsset<T>(string bundleName, string assetName) where T : UnityEngine.Object
        {
            var info = bundleInfoes.GetOrDefault(bundleName);
            if (info == null)
            {
                UnityEngine.Debug.LogError("BundleModule.LoadAsset(): No such bundle: " + bundleName);
                return null;
            }

            if (info.Bundle == null)
                return null;

            return info.Bundle.LoadAsset<T>(assetName);
        }

        /// <summary>
        /// Same preconditions as LoadAsset, but returns every asset of type T in the settled
        /// bundle.
        /// </summary>
        public T[] LoadAllAsset<T>(string bundleName) where T : UnityEngine.Object
        {
            var info = bundleInfoes.GetOrDefault(bundleName);
            if (info == null)
            {
                UnityEngine.Debug.LogError("BundleModule.LoadAsset(): No such bundle: " + bundleName);
                return null;
            }

            if (info.Bundle == null)
                return null;

            return info.Bundle.LoadAllAssets<T>();
        }

        /// <summary>
        /// Returns true once the bundle is settled and the scene load has been issued; this method
        /// does not check whether sceneName exists in the bundle.
        /// </summary>
        public bool LoadScene(string bundleName, string sceneName, bool additive = false)
        {
            var info = bundleInfoes.GetOrDefault(bundleName);
            if (info == null)
            {
                UnityEngine.Debug.LogError("BundleModule.LoadScene(): No such bundle: " + bundleName);
                return false;
            }

            if (info.Bundle == null)
                return false;

            SceneManager.LoadScene(sceneName,
                additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
            return true;
        }

        /// <summary>
        /// Settles the bundle only for the duration of the load if it is not loaded. Example: with
        /// the bundle unloaded, the settle reply takes one reference, the asset is loaded and sent
        /// in the reply, and UnsettleBundle then drops that reference. If it was the only reference
        /// the bundle unloads again, and Unload(false) keeps the returned Object loaded.
        /// </summary>
        [RequestHandler]
        IEnumerator Handler(LoadRequest req)
        {
            yield return null;

            var info = bundleInfoes.GetOrDefault(req.BundleName);
            if (info == null)
            {
                UnityEngine.Debug.LogError("BundleModule.Handler_LoadRequest(): No such Bundle: " + req.BundleName);
                req.Success = false;
                req.Reply();
                yield break;
            }

            // True only when this handler took a reference of its own, which it must release after
            // replying.
            bool loaded = false;
            if (info.Bundle == null)
            {
                // がんばって Settle する。Request 中のものも追加される。失敗時は何もしない。
                SettleBundleRequest settleReq = new SettleBundleRequest();
                settleReq.BundleName = req.BundleName;
                yield return WaitFor.Reply(settleReq);
                loaded = settleReq.Success;
            }

            // Bundle is checked again instead of the settle result, because a failed settle leaves
            // it null and an already-loaded bundle skipped the settle entirely.
            if (info.Bundle != null)
            {
                if (req.Async)
                {
                    AssetBundleRequest asyncOp = info.Bundle.LoadAssetAsync(req.AssetName, req.Type);
                    yield return WaitFor.Async(asyncOp);
                    req.Object = asyncOp.asset;
                }
                else
                {
                    req.Object = info.Bundle.LoadAsset(req.AssetName, req.Type);
                }
            }

            req.Success = (req.Object != null);
            req.Reply();

            // The reference is released only after Reply, so the bundle stays loaded for the whole
            // asset load.
            if (loaded)
            {
                UnsettleBundle(info);
            }
        }

        /// <summary>
        /// Uses the same temporary settle as the asset handler. Success only reports that the
        /// bundle was available and that LoadScene was called.
        /// </summary>
        [RequestHandler]
        IEnumerator Handler(LoadSceneRequest req)
        {
            yield return null;

            var info = bundleInfoes.GetOrDefault(req.BundleName);
            if (info == null)
            {
                UnityEngine.Debug.LogError("BundleModule.RequestHandler_LoadSceneRequest(): No such Bundle: " + req.BundleName);
                req.Success = false;
                req.Reply();
                yield break;
            }

            bool loaded = false;
            if (info.Bundle == null)
            {
                // がんばって Settle する。Request 中のものも追加される。失敗時は何もしない。
                SettleBundleRequest settleReq = new SettleBundleRequest();
                settleReq.BundleName = req.BundleName;
                yield return WaitFor.Reply(settleReq);
                loaded = settleReq.Success;
            }

            if (info.Bundle != null)
            {
                SceneManager.LoadScene(req.SceneName,
                    req.Additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
            }

            req.Success = (info.Bundle != null);
            req.Reply();

            if (loaded)
            {
                UnsettleBundle(info);
            }
        }

        /// <summary>
        /// Uses the same temporary settle. The prefab is cloned with Instantiate before the bundle
        /// reference is dropped.
        /// </summary>
        [RequestHandler]
        IEnumerator Handler(InstantiateRequest req)
        {
            yield return null;

            var info = bundleInfoes.GetOrDefault(req.BundleName);
            if (info == null)
            {
                UnityEngine.Debug.LogError("BundleModule.Handler_InstantiateRequest(): No such Bundle: " + req.BundleName);
                req.Reply();
                yield break;
            }

            bool loaded = false;
            if (info.Bundle == null)
            {
                // がんばって Settle する。Request 中のものも追加される。失敗時は何もしない。
                SettleBundleRequest settleReq = new SettleBundleRequest();
                settleReq.BundleName = req.BundleName;
                yield return WaitFor.Reply(settleReq);
                loaded = settleReq.Success;
            }

            if (info.Bundle != null)
            {
                GameObject prefab = info.Bundle.LoadAsset<GameObject>(req.PrefabName);
                if (prefab != null)
                    req.GameObject = GameObject.Instantiate(prefab);
            }

            req.Reply();

            if (loaded)
            {
                UnsettleBundle(info);
            }
        }

        /// <summary>
        /// Answers from the cached name lists, so a bundle that has been read once is not loaded
        /// again. Only the first listing of a bundle settles it, and that reference is dropped
        /// after replying. The reply shares the cached list instance rather than a copy.
        /// </summary>
        [RequestHandler]
        IEnumerator RequestHandler(ListAssetsRequest req)
        {
            yield return null;

            var info = bundleInfoes.GetOrDefault(req.BundleName);
            if (info == null)
            {
                UnityEngine.Debug.LogError("BundleModule.RequestHandler_ListAssetsRequest(): No such Bundle: " + req.BundleName);
                req.Success = false;
                req.Reply();
                yield break;
            }

            bool loaded = false;
            if (info.LoadedOnce == false)
            {
                // がんばって Load する。Request 中のものも追加される。失敗時は何もしない。
                SettleBundleRequest settleReq = new SettleBundleRequest();
                settleReq.BundleName = req.BundleName;
                yield return WaitFor.Reply(settleReq);
                loaded = settleReq.Success;
            }

            if (info.LoadedOnce)
            {
                req.AssetNames = info.Assets;
            }

            // If the first settle failed, AssetNames stays null and Success is false.
            req.Success = (req.AssetNames != null);
            req.Reply();

            if (loaded)
            {
                UnsettleBundle(info);
            }
        }

        /// <summary>
        /// Mirrors the asset-listing handler, but uses the cached scene paths.
        /// </summary>
        [RequestHandler]
        IEnumerator Handler(ListScenesRequest req)
        {
            yield return null;

            var info = bundleInfoes.GetOrDefault(req.BundleName);
            if (info == null)
            {
                UnityEngine.Debug.LogError("BundleModule.Handler_ListScenesRequest(): No such Bundle: " + req.BundleName);
                req.Success = false;
                req.Reply();
                yield break;
            }

            bool loaded = false;
            if (info.LoadedOnce == false)
            {
                // がんばって Load する。Request 中のものも追加される。失敗時は何もしない。
                SettleBundleRequest settleReq = new SettleBundleRequest();
                settleReq.BundleName = req.BundleName;
                yield return WaitFor.Reply(settleReq);
                loaded = settleReq.Success;
            }

            if (info.LoadedOnce)
            {
                req.ScenePaths = info.ScenePaths;
            }
            
            req.Success = (req.ScenePaths != null);
            req.Reply();

            if (loaded)
            {
                UnsettleBundle(info);
            }
        }

        /// <summary>
        /// Returns a new list of every bundle name taken from the manifest, whether loaded or not.
        /// </summary>
        public List<string> ListBundles()
        {
            return bundleInfoes.Keys.ToList();
        }

        /// <summary>
        /// Unlike ListAssetsRequest, this reads the live bundle and returns null when the bundle is
        /// not settled, instead of using the cached list.
        /// </summary>
        public string[] ListAssetNames(string bundleName)
        {
            var info = bundleInfoes.GetOrDefault(bundleName);
            if (info == null)
            {
                UnityEngine.Debug.LogError("BundleModule.ListAssetNames(): No such bundle: " + bundleName);
                return null;
            }

            if (info.Bundle == null)
                return null;

            return info.Bundle.GetAllAssetNames();
        }

        public string[] ListScenePaths(string bundleName)
        {
            var info = bundleInfoes.GetOrDefault(bundleName);
            if (info == null)
            {
                UnityEngine.Debug.LogError("BundleModule.ListScenePaths(): No such bundle: " + bundleName);
                return null;
            }

            if (info.Bundle == null)
                return null;

            return info.Bundle.GetAllScenePaths();
        }

        /// <summary>
        /// Resolves the bundle's file path and copies both dependency lists from the manifest, so
        /// the manifest must already be loaded.
        /// </summary>
        BundleInfo CreateBundleInfo(string name)
        {
            BundleInfo info = new BundleInfo();
            info.Name = name;
            info.Path = UnityPath.PlatformCombine(BaseFullPath, name);
            info.Dependencies.AddRange(manifest.GetAllDependencies(name));
            info.DirectDependencies.AddRange(manifest.GetDirectDependencies(name));

            return info;
        }

        #region Asset Bundle Settlement

        public bool IsSettledBundle(string bundleName)
        {
            var info = bundleInfoes.GetOrDefault(bundleName);
            return (info != null && info.Bundle != null);
        }

        /// <summary>
        /// Dispatches a SettleBundleRequest without waiting for it. True only means the name is
        /// known; nothing here keeps the reply, so callers can poll IsSettledBundle.
        /// </summary>
        public bool SettleBundleAsync(string bundleName)
        {
            var info = bundleInfoes.GetOrDefault(bundleName);
            if (info == null)
            {
                UnityEngine.Debug.LogError("BundleModule.SettleBundleAsync(): No such bundle: " + bundleName);
                return false;
            }

            SettleBundleRequest req = new SettleBundleRequest();
            req.BundleName = bundleName;
            GameSystem.Request(req);

            return true;
        }

        /// <summary>
        /// Loads the bundle synchronously only when it is not already loaded, so repeated calls add
        /// at most one reference. A missing direct dependency goes through SettleBundle and takes a
        /// reference; an already-loaded one is left as it is. Unknown names return false without
        /// logging.
        /// </summary>
        public bool TrySettleBundleIfNotExists(string bundleName)
        {
            var info = bundleInfoes.GetOrDefault(bundleName);
            if (info == null)
                return false;

            foreach(string dependent in info.DirectDependencies)
            {
                var dependentInfo = bundleInfoes.GetOrDefault(dependent);
                if (dependentInfo != null)
                {
                    if (dependentInfo.Bundle == null)
                    {
                        SettleBundle(dependent);
                    }
                }
            }

            if (info.Bundle == null)
            {
                info.Bundle = AssetBundle.LoadFromFile(info.Path);
                if (info.Bundle == null)
                    return false;
                info.RefCount++;
            }

            if (info.LoadedOnce == false)
            {
                info.Assets = info.Bundle.GetAllAssetNames().ToList();
                info.ScenePaths = info.Bundle.GetAllScenePaths().ToList();
                info.LoadedOnce = true;
            }

            return true;
        }

        /// <summary>
        /// Synchronous settle that takes one reference on success. It first settles each direct
        /// dependency recursively, and each recursion adds a reference even when that dependency is
        /// already loaded. Example: A needs B and B needs C; settling A raises C, B and A by one
        /// each.
        /// </summary>
        public bool SettleBundle(string bundleName)
        {
            var info = bundleInfoes.GetOrDefault(bundleName);
            if (info == null)
            {
                UnityEngine.Debug.LogError("BundleModule.SettleBundle(): No such bundle: " + bundleName);
                return false;
            }

            foreach (string dependent in info.DirectDependencies)
            {
                var dependentInfo = bundleInfoes.GetOrDefault(dependent);
                if (dependentInfo != null)
                {
                    if (dependentInfo.Bundle != null)
                    {
                        SettleBundle(dependent);
                    }
                    else
                    {
                        SettleBundle(dependent);
                    }
                }
            }

            if (info.Bundle == null)
            {
                info.Bundle = AssetBundle.LoadFromFile(info.Path);
                // A failed load returns false before the count is raised.
                if (info.Bundle == null)
                    return false;
            }

            if (info.LoadedOnce == false)
            {
                info.Assets = info.Bundle.GetAllAssetNames().ToList();
                info.ScenePaths = info.Bundle.GetAllScenePaths().ToList();
                info.LoadedOnce = true;
            }

            info.RefCount++;

            return true;
        }

        /// <summary>
        /// Logs and returns false for an unknown name. Otherwise it returns true whether or not the
        /// bundle was actually unloaded.
        /// </summary>
        public bool UnsettleBundle(string bundleName)
        {
            var info = bundleInfoes.GetOrDefault(bundleName);
            if (info == null)
            {
                UnityEngine.Debug.LogError("BundleModule.UnsettleBundle(): No such bundle: " + bundleName);
                return false;
            }

            UnsettleBundle(info);
            return true;
        }

        [Handler]
        void Handler(UnsettleBundleCall msg)
        {
            UnsettleBundle(msg.BundleName);
        }

        /// <summary>
        /// Async settle that merges concurrent requests. The first request for an unloaded bundle
        /// becomes the loader and is stored in Requests, later requests only join that list, and
        /// when the load ends FinishSettleRequest replies to all of them with one reference each.
        /// </summary>
        [RequestHandler]
        IEnumerator Handler(SettleBundleRequest req)
        {
            yield return null;

            var info = bundleInfoes.GetOrDefault(req.BundleName);
            if (info == null)
            {
                UnityEngine.Debug.LogError("BundleModule.Handler_SettleBundleRequest(): No such Bundle: " + req.BundleName);
                req.Success = false;
                req.Reply();
                yield break;
            }

            // Already loaded: the reference is taken and the request is answered at once.
            if (info.Bundle != null)
            {
                ++info.RefCount;
                req.Success = true;
                req.Reply();
                yield break;
            }

            // A load is already in flight; this request is answered by that load's
            // FinishSettleRequest.
            if (info.Requests.Count > 0)
            {
                info.Requests.Add(req);
                yield break;
            }

            // Adding itself first marks the load as in progress before the first yield below, so
            // later requests queue behind it.
            info.Requests.Add(req);

            // Load dependencies at first.
            for(int i = 0; i < info.Dependencies.Count; ++i)
            {
                var dependency = info.Dependencies[i];
                var dependentInfo = bundleInfoes.GetOrDefault(dependency);
                // Each transitive dependency gets one reference. A loaded one is counted here; an
                // unloaded one is counted through a nested request whose successful reply already
                // carries its reference.
                if (dependentInfo.Bundle != null)
                {
                    ++dependentInfo.RefCount;
                }
                else
                {
                    SettleBundleRequest r = new SettleBundleRequest();
                    r.BundleName = dependency;
                    yield return WaitFor.Reply(r);

                    if (!r.Success)
                    {
                        UnityEngine.Debug.LogError("BundleModule.Handler_SettleBundleRequest(): Fail to load dependent bundle: "
                            + r.BundleName + " from " + req.BundleName);

                        // Undo previous settlements
                        for(int j = 0; j < i; ++j)
                        {
                            // Releases the references taken on the earlier dependencies, so a
                            // failed settle does not leave them held.
                            var prevDependency = info.Dependencies[j];
                            var prevDependentInfo = bundleInfoes.GetOrDefault(prevDependency);
                            UnsettleBundle(prevDependentInfo);
                        }

                        // Try pending requests.
                        FinishSettleRequest(info);
                        yield break;
                    }
                }
            }

            // The bundle file itself is opened only after all of its dependencies are in place.
            AssetBundleCreateRequest bundleOperation = AssetBundle.LoadFromFileAsync(info.Path);
            yield return WaitFor.Async(bundleOperation);
            // A failed load leaves Bundle null, and FinishSettleRequest then sends a failure reply
            // to every waiter.
            info.Bundle = bundleOperation.assetBundle;

            if (info.LoadedOnce == false && info.Bundle != null)
            {
                info.Assets = info.Bundle.GetAllAssetNames().ToList();
                info.ScenePaths = info.Bundle.GetAllScenePaths().ToList();
                info.LoadedOnce = true;
            }

            // Try pending requests.
            FinishSettleRequest(info);
        }

        /// <summary>
        /// Drops one reference and calls Unload(false) when the count reaches zero; it returns true
        /// only in that case. During a pending async load (Bundle null, Requests non-empty) the
        /// decrement is still applied and is balanced later when FinishSettleRequest adds one per
        /// waiter. With nothing pending, it only logs.
        /// </summary>
        bool ReleaseBundle(BundleInfo info)
        {
            if (info.Bundle == null)
            {
                if (info.Requests.Count == 0)
                {
                    UnityEngine.Debug.LogError("BundleModule.ReleaseBundle(): Not loaded: " + info.Name);
                }
                else
                {
                    info.RefCount -= 1;
                }

                return false;
            }

            info.RefCount -= 1;
            if (info.RefCount != 0)
                return false;

            info.Bundle.Unload(false);
            info.Bundle = null;

            return true;
        }

        /// <summary>
        /// Returns true when every dependency name has an entry in the table; it does not check
        /// whether those bundles are loaded.
        /// </summary>
        bool IsDependenciesLoaded(BundleInfo info)
        {
            for(int i = 0; i < info.Dependencies.Count; ++i)
            {
                var dependency = info.Dependencies[i];
                var dependentInfo = bundleInfoes.GetOrDefault(dependency);
                if (dependentInfo == null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Tears everything down regardless of reference counts. Unload(true) also destroys assets
        /// already loaded from each bundle. With the table cleared and IsInitialized false,
        /// Initialize must run again before the module is used further.
        /// </summary>
        void UnloadAll()
        {
            foreach(var pair in bundleInfoes)
            {
                var bundle = pair.Value.Bundle;
                if (bundle != null)
                {
                    bundle.Unload(true);
                }
            }
            bundleInfoes.Clear();

            Resources.UnloadAsset(manifest);
            manifest = null;

            IsInitialized = false;
        }

        /// <summary>
        /// On success, each waiting request receives one reference; on failure, the count is reset
        /// to zero. Example: two waiters plus one UnsettleBundleCall during the load give 0 - 1 + 2
        /// = 1 after the replies.
        /// </summary>
        void FinishSettleRequest(BundleInfo info)
        {
            bool success = (info.Bundle != null);
            if (success)
            {
                info.RefCount += info.Requests.Count;
            }
            else
            {
                info.RefCount = 0;
                UnityEngine.Debug.LogError("BundleModule.FinishSettleRequest(): Load Failed: " + info.Name);
            }

            for(int i = 0; i < info.Requests.Count; ++i)
            {
                var r = info.Requests[i];
                r.Success = success;
                r.Reply();
            }
            info.Requests.Clear();


            // Releases if there are no requester.
            if (success && info.Bundle != null && info.RefCount == 0)
            {
                // A zero count here means releases during the load cancelled every waiter, for
                // example one waiter and one release: -1 + 1 = 0. Raising the count to one lets
                // UnsettleBundle take its normal path, which unloads the bundle and releases its
                // dependencies.
                ++info.RefCount;
                UnsettleBundle(info);
            }
        }

        /// <summary>
        /// Releases this bundle. Only if that unloaded it, it drops one reference on each
        /// transitive dependency through ReleaseBundle; the dependencies' own dependencies are not
        /// released from here.
        /// </summary>
        bool UnsettleBundle(BundleInfo info)
        {
            if (ReleaseBundle(info))
            {
                for(int i = 0; i < info.Dependencies.Count; ++i)
                {
                    var dependency = info.Dependencies[i];
                    var dependentInfo = bundleInfoes.GetOrDefault(dependency);
                    ReleaseBundle(dependentInfo);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes one "name : count" line per known bundle, for inspecting reference counts.
        /// </summary>
        public string DumpString()
        {
            var b = new StringBuilder();
            foreach(var pair in bundleInfoes)
            {
                var info = pair.Value;
                b.AppendFormat("{0} : {1}\n", info.Name, info.RefCount);
            }

            return b.ToString();
        }
        #endregion
    }
}
