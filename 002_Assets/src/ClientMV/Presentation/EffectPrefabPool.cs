/*
 * Keeps reusable instances of effect prefabs, keyed by bundle prefab name, so callers can spawn
 * and despawn them without loading or instantiating each time. A pool is created on first need in
 * one of two ways: an async load started by TryPrepare or PreparePoolAsync, or a synchronous load
 * from Spawn, Instantiate, PreparePool or GetOriginal, which cancels any pending async load for
 * the same name. Each load also preloads the sound groups the prefab references. Spawn pops an
 * idle instance or creates one, then parents and resets it; Despawn sends OnDespawn, optionally
 * clears references, and parks the object inactive under a hidden root. Unload, UnloadAll and
 * Cleanup destroy idle instances at increasing scope.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ClientMV.Sound;
using Melvezo;
using IxmeZa;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ClientMV.Presentation
{
    public static class EffectPrefabPool
    {
        /// <summary>
        /// One entry per prefab name: the loaded prefab, the active state and local position and
        /// rotation captured from a sample instance when the pool was made, and the idle instances
        /// ready for reuse.
        /// </summary>
        private class Pool
        {
            public string Name;
            public GameObject Prefab;

            public bool InitActive;
            public Vector3 InitPosition;
            public Quaternion InitOrientation;

            /// <summary>
            /// Idle instances only, used as a stack by PopFromPool; spawned objects leave this list
            /// and come back on Despawn. Entries that have been destroyed are skipped when popped.
            /// </summary>
            public readonly List<GameObject> Instances = new List<GameObject>();
        }

        /// <summary>
        /// Unload and UnloadAll leave entries here, so the prefab stays referenced and a later
        /// spawn creates fresh instances from it; only Cleanup removes them.
        /// </summary>
        private static readonly Dictionary<string, Pool> pools = new Dictionary<string, Pool>();
        /// <summary>
        /// Async loads in progress, so TryPrepare does not start a second one and a synchronous
        /// load can cancel the pending one.
        /// </summary>
        private static readonly Dictionary<string, Chore> loadings = new Dictionary<string, Chore>();
        /// <summary>
        /// Per-name counter raised by TryPrepare when it starts a load and lowered by TryUnload;
        /// Unload removes the entry.
        /// </summary>
        private static readonly Dictionary<string, int> refCounts = new Dictionary<string, int>();
        private static GameObject poolObj;

        /// <summary>
        /// Lazily created root that parks idle instances; because the root is inactive, its
        /// children are inactive in the hierarchy. Cleanup destroys it, and the next access makes a
        /// new one.
        /// </summary>
        public static GameObject PoolObject
        {
            get
            {
                if (poolObj == null)
                    poolObj = CreatePoolRootObject();
                return poolObj;
            }
        }

        private static GameObject dummy;
        /// <summary>
        /// Hidden helper object, used only as an intermediate parent by PopFromPool.
        /// </summary>
        public static GameObject Dummy
        {
            get
            {
                if (dummy == null)
                {
                    dummy = new GameObject();
                    dummy.hideFlags = HideFlags.HideAndDontSave;
                }
                return dummy;
            }
        }

        /// <summary>
        /// Coroutine run by TryPrepare's Chore. A synchronous load may create the pool while this
        /// waits, so it checks again after the load, then preloads sounds and builds the pool with
        /// its sample instance. The loadings entry is removed only on the path that builds the
        /// pool.
        /// </summary>
        private static IEnumerator PrepareAsyncFunc(string prefabName)
        {
            var waitForLoad = WaitFor.Return(BundleResources.LoadAsync<GameObject>(prefabName));
            yield return waitForLoad;

            if (!pools.ContainsKey(prefabName))
            {
                yield return PrepareObjectSoundsAsync(waitForLoad.Value);
                var pool = CreatePoolInternal(prefabName, waitForLoad.Value);
                loadings.Remove(prefabName);
            }
        }

        /// <summary>
        /// Starts a background load unless the pool already exists, a load is pending, or the name
        /// is empty. The reference count rises only when a load is started here; the early returns
        /// leave it unchanged.
        /// </summary>
        public static void TryPrepare(string prefabName)
        {
            if (pools.ContainsKey(prefabName))
                return;

            if (loadings.ContainsKey(prefabName))
                return;

            if (prefabName.IsNullOrEmpty())
                return;

            loadings.Add(prefabName, Chore.Execute(PrepareAsyncFunc(prefabName)));

            refCounts.TryAdd(prefabName, 0);
            refCounts[prefabName]++;
        }

        /// <summary>
        /// Example: a count of 2 becomes 1 and is stored; a count of 1 drops to 0 and calls Unload,
        /// which destroys the idle instances and removes the count. Names with no count are
        /// ignored.
        /// </summary>
        public static void TryUnload(string prefabName)
        {
            int refCount;
            if (refCounts.TryGetValue(prefabName, out refCount))
            {
                if (--refCount <= 0)
                    Unload(prefabName);
                else
                    refCounts[prefabName] = refCount;
            }
        }

        /// <summary>
        /// Dispatcher handler: on a mobile pause it destroys all idle instances and asks Unity to
        /// release unused assets.
        /// </summary>
        [Handler]
        private static void OnApplicationPause(InitialExecution.Paused paused)
        {
            if (Application.isMobilePlatform && paused.Pause)
                UnloadAll();
        }

        // 현재는 모바일에서만 프리팹 캐시 언로드 목적으로만 사용..
        public static void Register()
        {
            // Registration is skipped on other platforms, so the pause handler never runs there;
            // Unregister uses the same check.
            if (Application.isMobilePlatform)
                GameSystem.Dispatcher.RegisterHandler<InitialExecution.Paused>(OnApplicationPause);
        }

        public static void Unregister()
        {
            if (Application.isMobilePlatform)
                GameSystem.Dispatcher.UnregisterHandler<InitialExecution.Paused>(OnApplicationPause);
        }

        /// <summary>
        /// Shared by the Spawn overloads. Finds or synchronously creates the pool, reuses an idle
        /// instance or makes a new pooled one, and lets an FXHelper on the object replace the
        /// parent. Then it parents, names and activates the object. Returns null when the prefab
        /// cannot be loaded. With initTransform false, the caller sets the transform itself.
        /// </summary>
        private static GameObject SpawnInternal(string prefabName, Transform parentTr, string instanceName, bool initTransform)
        {
            var pool = FindOrCreatePool(prefabName);
            if (pool == null)
                return null;

            var obj = PopFromPool(pool);
            if (obj == null)
                obj = CreateInstance(pool, true);

            var fx = obj.GetComponent<FXHelper>();
            if (fx)
            {
                parentTr = fx.GetParent(parentTr);
            }

            Arrange(obj, parentTr, instanceName);
            // Restores the active state captured from the sample instance, since parked instances
            // were deactivated.
            obj.SetActive(pool.InitActive);
            if (initTransform)
            {
                // Local values because Arrange parents without keeping world position; they are
                // the prefab root's own local position and rotation.
                obj.transform.localPosition = pool.InitPosition;
                obj.transform.localRotation = pool.InitOrientation;
            }
            return obj;
        }

        public static GameObject Spawn(string prefabName, string parentPath = null, string instanceName = null)
        {
            // A null or empty path gives a null parent, so the object goes to the scene root.
            var parentTr = parentPath.IsNullOrEmpty() ? null : GameObjectEx.Find<Transform>(parentPath);
            return Spawn(prefabName, parentTr, instanceName);
        }

        public static GameObject Spawn(string prefabName, Transform parentTr, string instanceName = null)
        {
            return SpawnInternal(prefabName, parentTr, instanceName, true);
        }

        /// <summary>
        /// Overloads given only a position use the identity rotation.
        /// </summary>
        public static GameObject Spawn(string prefabName, string parentPath, string instanceName, Vector3 pos)
        {
            var parentTr = parentPath.IsNullOrEmpty() ? null : GameObjectEx.Find<Transform>(parentPath);
            return Spawn(prefabName, parentTr, instanceName, pos, Quaternion.identity);
        }

        public static GameObject Spawn(string prefabName, Transform parentTr, string instanceName, Vector3 pos)
        {
            return Spawn(prefabName, parentTr, instanceName, pos, Quaternion.identity);
        }

        public static GameObject Spawn(string prefabName, string parentPath, string instanceName, Vector3 pos, Quaternion rot)
        {
            var parentTr = parentPath.IsNullOrEmpty() ? null : GameObjectEx.Find<Transform>(parentPath);
            return Spawn(prefabName, parentTr, instanceName, pos, rot);
        }

        public static GameObject Spawn(string prefabName, Transform parentTr, string instanceName, Vector3 pos, Quaternion rot)
        {
            // initTransform is false because the given position and rotation overwrite the
            // transform right after.
            var src = SpawnInternal(prefabName, parentTr, instanceName, false);
            if (src != null)
            {
                var tr = src.transform;
                tr.localPosition = pos;
                tr.localRotation = rot;
            }
            return src;
        }

        /// <summary>
        /// A null object is ignored; otherwise the Component overload does the PrefabTag lookup.
        /// </summary>
        public static void Despawn(GameObject obj, bool wash = true)
        {
            if (obj != null)
                Despawn(obj.GetComponent<PrefabTag>(), wash);
        }

        /// <summary>
        /// Returns an object to its pool. It logs an error and leaves the object alone in three
        /// cases: there is no PrefabTag, the object came from Instantiate (UsePool false), or its
        /// pool is gone after Cleanup.
        /// </summary>
        public static void Despawn(Component comp, bool wash = true)
        {
            // The component may itself be the PrefabTag, or the tag may sit on the same object.
            var prefabTag = comp as PrefabTag ?? comp.GetComponent<PrefabTag>();
            if (prefabTag == null)
            {
                UnityEngine.Debug.LogError("PrefabPool.Despawn(): Can't find the PrefabTag: " + comp.name);
                return;
            }

            if (!prefabTag.UsePool)
            {
                UnityEngine.Debug.LogError("PrefabPool.Despawn(): Created for not Pooled: " + comp.name);
                return;
            }

            var pool = FindPool(prefabTag.PrefabName);
            if (pool == null)
            {
                UnityEngine.Debug.LogError("PrefabPool.Despawn(): Can't find the pool for: " + prefabTag.PrefabName);
                return;
            }

            var obj = prefabTag.gameObject;
            // Only a warning: the message is still sent and the object is still pooled.
            if (!obj.activeInHierarchy)
            {
                UnityEngine.Debug.LogWarning("PrefabPool.Despawn(): Can't call OnDespawn in MonoBehaviour because it's deactivated: " + prefabTag.PrefabName);
            }
            // OnDespawn receivers run before references are washed and the object is parked;
            // DontRequireReceiver avoids an error when nothing handles the message.
            obj.SendMessage("OnDespawn", SendMessageOptions.DontRequireReceiver);

            var tr = prefabTag.transform;
            if (wash)
            {
                // Walks the whole hierarchy so a reused instance carries no receiver or tag from
                // its previous use.
                WashReference(tr);
            }

            // worldPositionStays false keeps the local transform for the next spawn.
            tr.SetParent(PoolObject.transform, false);
            obj.SetActive(false);

            // Add to pool.
            pool.Instances.Add(obj);
        }

        /// <summary>
        /// Despawns the GameObject of each non-null entry, then empties the list passed in.
        /// </summary>
        public static void DespawnAll<T>(List<T> list) where T : Component
        {
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                if (item != null)
                    Despawn(item.gameObject);
            }
            list.Clear();
        }

        public static void DespawnAll(List<GameObject> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                if (item != null)
                    Despawn(item);
            }
            list.Clear();
        }

        /// <summary>
        /// Shared by the Instantiate overloads: like SpawnInternal, but the result belongs to the
        /// caller and is never returned to the pool. There is no FXHelper parent lookup here. The
        /// transform is reset only on reuse, since a new instance already has the prefab's local
        /// values.
        /// </summary>
        private static GameObject InstantiateInternal(string prefabName, Transform parentTr, string instanceName)
        {
            var pool = FindOrCreatePool(prefabName);
            if (pool == null)
                return null;

            var obj = PopFromPool(pool);
            if (obj != null)
            {
                // A reused idle instance is marked as not pooled so Despawn will reject it later;
                // CreateInstance sets this directly for new ones.
                obj.GetComponent<PrefabTag>().UsePool = false;

                // Reset transform.
                obj.transform.localPosition = pool.InitPosition;
                obj.transform.localRotation = pool.InitOrientation;
            }
            else
            {
                obj = CreateInstance(pool, false);
            }

            Arrange(obj, parentTr, instanceName);
            obj.SetActive(pool.InitActive);
            return obj;
        }

        public static GameObject Instantiate(string prefabName, string parentPath = null, string instanceName = null)
        {
            var parentTr = parentPath.IsNullOrEmpty() ? null : GameObjectEx.Find<Transform>(parentPath);
            return Instantiate(prefabName, parentTr, instanceName);
        }

        public static GameObject Instantiate(string prefabName, Transform parentTr, string instanceName = null)
        {
            return InstantiateInternal(prefabName, parentTr, instanceName);
        }

        public static GameObject Instantiate(string prefabName, string parentPath, string instanceName, Vector3 pos)
        {
            var parentTr = parentPath.IsNullOrEmpty() ? null : GameObjectEx.Find<Transform>(parentPath);
            return Instantiate(prefabName, parentTr, instanceName, pos, Quaternion.identity);
        }

        public static GameObject Instantiate(string prefabName, Transform parentTr, string instanceName, Vector3 pos)
        {
            return Instantiate(prefabName, parentTr, instanceName, pos, Quaternion.identity);
        }

        public static GameObject Instantiate(string prefabName, string parentPath, string instanceName, Vector3 pos, Quaternion rot)
        {
            var parentTr = parentPath.IsNullOrEmpty() ? null : GameObjectEx.Find<Transform>(parentPath);
            return Instantiate(prefabName, parentTr, instanceName, pos, rot);
        }

        public static GameObject Instantiate(string prefabName, Transform parentTr, string instanceName, Vector3 pos, Quaternion rot)
        {
            var obj = InstantiateInternal(prefabName, parentTr, instanceName);
            if (obj != null)
            {
                var tr = obj.transform;
                tr.localPosition = pos;
                tr.localRotation = rot;
            }
            return obj;
        }

        /// <summary>
        /// Fills the idle list up to count, not by count. A fresh pool already holds its sample
        /// instance, so count 3 creates 2 more; a count at or below the current size does nothing.
        /// </summary>
        public static void PreparePool(string prefabName, int count = 1)
        {
            var pool = FindOrCreatePool(prefabName);
            if (pool == null)
                return;

            // Add to pool.
            while (pool.Instances.Count < count)
            {
                var obj = CreateInstance(pool, true);
                obj.transform.SetParent(PoolObject.transform, false);
                obj.SetActive(false);
                pool.Instances.Add(obj);
            }
        }

        /// <summary>
        /// Async counterpart of PreparePool. If the pool exists, it calls onLoaded at once without
        /// topping up to count. A failed load logs a warning, and onLoaded is never called. It does
        /// not touch loadings or refCounts.
        /// </summary>
        private static IEnumerator PreparePoolAsyncInternal(string prefabName, int count, Action onLoaded)
        {
            var name = prefabName;
            var pool = pools.GetOrDefault(name);
            if (pool != null)
            {
                onLoaded?.Invoke();
                yield break;
            }

            var waitForLoad = WaitFor.Return(BundleResources.LoadAsync<GameObject>(prefabName));
            yield return waitForLoad;

            var prefab = waitForLoad.Value;
            if (prefab == null)
            {
                UnityEngine.Debug.LogWarning("PrefabPool.PreparePool(): Can't make Prefab: " + prefabName);
                yield break;
            }

            yield return PrepareObjectSoundsAsync(prefab);

            // Looked up again because another path may have created the pool during the waits; in
            // that case that pool is used as it is.
            pool = pools.GetOrDefault(name);
            if (pool == null)
            {
                pool = CreatePoolInternal(name, prefab);

                // Populate the pool.
                while (pool.Instances.Count < count)
                {
                    var obj = CreateInstance(pool, true);
                    obj.transform.SetParent(PoolObject.transform, false);
                    obj.SetActive(false);
                    pool.Instances.Add(obj);
                }
            }

            onLoaded?.Invoke();
        }

        /// <summary>
        /// Nothing runs until the caller iterates the returned enumerator.
        /// </summary>
        public static IEnumerator PreparePoolAsync(string prefabName, int count, Action onLoaded = null)
        {
            yield return PreparePoolAsyncInternal(prefabName, count, onLoaded);
        }

        /// <summary>
        /// Destroys only the idle instances. Objects currently spawned stay alive and can still be
        /// despawned into the pool, which is kept. When unloadUnusedAsset is true, it also asks
        /// Unity to release assets that are no longer referenced.
        /// </summary>
        public static void Unload(string name, bool unloadUnusedAsset = false)
        {
            var pool = FindPool(name);
            if (pool == null)
                return;

            for (int i = 0; i < pool.Instances.Count; i++)
                UnityEngine.Object.Destroy(pool.Instances[i]);
            refCounts.Remove(name);
            pool.Instances.Clear();

            if (unloadUnusedAsset)
                Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Does what Unload does for every pool, then always releases unused assets; pool entries
        /// and prefab references survive.
        /// </summary>
        public static void UnloadAll()
        {
            foreach (var pair in pools)
            {
                var pool = pair.Value;
                for (int j = 0; j < pool.Instances.Count; ++j)
                    UnityEngine.Object.Destroy(pool.Instances[j]);
                pool.Instances.Clear();
            }

            refCounts.Clear();
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Full reset: besides UnloadAll, it drops every pool, cancels pending async loads and
        /// destroys the root. Objects spawned before this can no longer be despawned, since their
        /// pools are gone.
        /// </summary>
        public static void Cleanup()
        {
            UnloadAll();

            refCounts.Clear();
            pools.Clear();
            foreach (var pair in loadings)
            {
                var chore = pair.Value;
                if (!chore.IsDone)
                    chore.Cancel();
            }
            loadings.Clear();

            // Destroy cannot be used in the editor outside play mode, so DestroyImmediate is used
            // there.
            if (Application.isEditor && !Application.isPlaying)
                UnityEngine.Object.DestroyImmediate(poolObj);
            else
                UnityEngine.Object.Destroy(poolObj);
            poolObj = null;
        }

        public static GameObject GetOriginal(Component comp)
        {
            return GetOriginal(comp.gameObject);
        }

        public static GameObject GetOriginal(GameObject obj)
        {
            var prefabTag = obj.GetComponent<PrefabTag>();
            if (prefabTag == null)
            {
                UnityEngine.Debug.LogError("PrefabPool.GetOriginal(): Can't find the PrefabTag: " + obj.transform.GetFullName());
                return null;
            }

            return GetOriginal(prefabTag.PrefabName);
        }

        /// <summary>
        /// Returns the loaded prefab asset, not an instance. A missing pool is created
        /// synchronously, which also creates and parks a sample instance.
        /// </summary>
        public static GameObject GetOriginal(string prefabName)
        {
            var pool = pools.GetOrDefault(prefabName);
            if (pool == null)
                pool = PreparePoolInternal(prefabName);
            if (pool == null)
            {
                UnityEngine.Debug.LogError("PrefabPool.GetOriginal(): Can't find the pool: " + prefabName);
                return null;
            }

            return pool.Prefab;
        }

        /// <summary>
        /// Returns null when the asset cannot be loaded; nothing is stored then, so the next
        /// request tries again.
        /// </summary>
        private static Pool PreparePoolInternal(string name)
        {
            // Find or create the pool.
            var pool = pools.GetOrDefault(name);
            if (pool != null)
                return pool;

            // Async로 로드 되고있다면 cancel + sync 로드
            if (loadings.ContainsKey(name))
            {
                // The pending async load is cancelled so it cannot build a second pool for the
                // same name.
                UnityEngine.Debug.LogWarningFormat("{0} 프리팹을 풀에서 async 로드하다 시간 초과로 sync로드합니다.", name);

                loadings[name].Cancel();
                loadings.Remove(name);
            }

            // Blocking load; the sounds are loaded synchronously too, so the pool is complete on
            // return.
            var assetToLoad = BundleResources.Load<GameObject>(name);
            PrepareObjectSounds(assetToLoad);
            return CreatePoolInternal(name, assetToLoad);
        }

        /// <summary>
        /// Precondition: the name is not yet in pools, since Dictionary.Add throws on a duplicate
        /// key.
        /// </summary>
        private static Pool CreatePoolInternal(string name, UnityEngine.Object loadedAsset)
        {
            var asset = loadedAsset as GameObject;

            var pool = new Pool();
            pool.Name = name;
            pool.Prefab = asset;
            if (pool.Prefab == null)
            {
                UnityEngine.Debug.LogError("PrefabPool.PreparePool(): Can't make Prefab: " + name);
                return null;
            }

            // Grab the sample instance.
            var orgInstance = CreateInstance(pool, true);
            // Records the prefab root's active state and local pose before the sample is
            // deactivated; the sample then becomes the first idle instance. Example: a prefab
            // saved inactive gives InitActive false, so spawned copies also start inactive.
            pool.InitActive = orgInstance.activeSelf;
            pool.InitPosition = orgInstance.transform.localPosition;
            pool.InitOrientation = orgInstance.transform.localRotation;

            // For spawning.
            orgInstance.transform.SetParent(PoolObject.transform, false);
            orgInstance.SetActive(false);

            // Add to pool.
            pool.Instances.Add(orgInstance);
            pools.Add(pool.Name, pool);

            return pool;
        }

        /// <summary>
        /// Pops from the end, so the most recently despawned instance is reused first. Entries that
        /// compare equal to null, meaning destroyed objects, are dropped and the loop goes on; it
        /// returns null when the list runs out.
        /// </summary>
        private static GameObject PopFromPool(Pool pool)
        {
            GameObject obj = null;
            while (pool.Instances.Any())
            {
                obj = pool.Instances.RemoveLast();

                // Check if it just died this frame.
                if (obj != null)
                {
                    // if it's about to die, we don't want to pop this instance.
                    obj.transform.SetParent(Dummy.transform);
                    // Ends with no parent; Arrange then sets the real one.
                    obj.transform.SetParent(null);
                    break;
                }
            }
            return obj;
        }

        /// <summary>
        /// HideAndDontSave keeps the root out of the hierarchy view and out of saved scenes;
        /// DontDestroyOnLoad, applied only in play mode, keeps it across scene loads.
        /// </summary>
        private static GameObject CreatePoolRootObject()
        {
            var poolObj = new GameObject("PrefabPoolRoot");
            poolObj.SetActive(false);
            poolObj.hideFlags = HideFlags.HideAndDontSave;
            if (Application.isPlaying)
            {
                UnityEngine.Object.DontDestroyOnLoad(poolObj);
            }
            return poolObj;
        }

        private static Pool FindOrCreatePool(string name)
        {
            var pool = pools.GetOrDefault(name);
            if (pool == null)
                pool = PreparePoolInternal(name);
            return pool;
        }

        private static Pool FindPool(string name)
        {
            var pool = pools.GetOrDefault(name);
            return pool;
        }

        /// <summary>
        /// Every instance gets a PrefabTag naming its pool, which Despawn and GetOriginal rely on.
        /// The PlayableDirectorHelper is set up only when the root object itself has a
        /// PlayableDirector.
        /// </summary>
        private static GameObject CreateInstance(Pool pool, bool usePool)
        {
            var obj = UnityEngine.Object.Instantiate(pool.Prefab);
            var prefabTag = obj.GetOrAddComponent<PrefabTag>();
            prefabTag.PrefabName = pool.Name;
            prefabTag.UsePool = usePool;

            if (obj.GetComponent<PlayableDirector>())
                obj.GetOrAddComponent<PlayableDirectorHelper>().Initialize();
            return obj;
        }

        /// <summary>
        /// Calls are compiled away unless SUF_DEBUG is defined; when compiled in, it throws if the
        /// object is already in the idle list.
        /// </summary>
        [Conditional("SUF_DEBUG"), AssertionMethod]
        private static void DebugCheckDuplication(List<GameObject> pool, GameObject gameObj)
        {
            if (pool.Contains(gameObj))
                throw new Exception("Same object despawned again: " + gameObj.transform.GetFullName());
        }

        /// <summary>
        /// worldPositionStays false keeps the local position and rotation, and a null parent puts
        /// the object at the scene root. Without a name, a new instance keeps Unity's "(Clone)"
        /// name and a reused one keeps whatever name it last had.
        /// </summary>
        private static void Arrange(GameObject obj, Transform parentTr, string instanceName)
        {
            obj.transform.SetParent(parentTr, false);
            if (!instanceName.IsNullOrEmpty())
                obj.name = instanceName;
        }

        private static void WashReference(Transform tr)
        {
            tr.SetReceiver(null);

            var tagComp = tr.GetComponent<TagComponent>();
            if (tagComp != null)
                tagComp.Tag = null;

            for (int i = 0; i < tr.childCount; i++)
                WashReference(tr.GetChild(i));
        }

        /// <summary>
        /// Never returns null; the list may hold duplicates. It gathers names from a SoundTag on
        /// the root object and from clips on SoundPlayableTracks of the timeline. Only group infos
        /// of type Timeline are kept from clips.
        /// </summary>
        private static List<string> CollectObjectSounds(GameObject go)
        {
            var soundGroupNames = new List<string>();
            if (go == null)
                return soundGroupNames;

            var soundTag = go.GetComponent<SoundTag>();
            if (soundTag != null)
            {
                foreach (var soundInfo in soundTag.SoundInfos)
                {
                    soundGroupNames.Add(soundInfo.SoundGroupName);
                }
            }

            // GetComponentInChildren also checks the object itself, and only the first director
            // found is read.
            var director = go.GetComponentInChildren<PlayableDirector>();
            if (director == null)
                return soundGroupNames;

            var asset = director.playableAsset as TimelineAsset;
            if (asset == null)
                return soundGroupNames;

            foreach (var track in asset.GetOutputTracks())
            {
                var soundTrack = track as SoundPlayableTrack;
                if (soundTrack == null)
                    continue;

                foreach (var clip in soundTrack.GetClips())
                {
                    var soundClip = clip.asset as SoundPlayableClip;
                    if (soundClip == null)
                        continue;

                    foreach (var soundGroup in soundClip.template.SoundGroupInfo)
                    {
                        if (soundGroup.SType == SoundType.Timeline)
                            soundGroupNames.Add(soundGroup.SoundGroupName);
                    }
                }
            }
            return soundGroupNames;
        }

        /// <summary>
        /// Uses the keyword "UsedInDuel" while the state module is in Duel and "UsedUrgently"
        /// otherwise. The load blocks, and nothing is loaded when no names are found.
        /// </summary>
        private static void PrepareObjectSounds(GameObject go)
        {
            var preloadingNames = CollectObjectSounds(go);
            if (preloadingNames == null || preloadingNames.Count == 0)
                return;

            var soundModule = GameSystem.FindModule<SoundModule>();
            var stateModule = GameSystem.FindModule<MVStateModule>();
            var keyword = "UsedUrgently";
            switch (stateModule.CurrentState)
            {
                case MVStateModule.State.Duel:
                    keyword = "UsedInDuel";
                    break;
            }

            soundModule.LoadSoundGroups(keyword, preloadingNames.ToArray());
        }

        /// <summary>
        /// Same choice of keyword as PrepareObjectSounds, but it yields until the async sound load
        /// completes, so callers build the pool only after its sounds are ready.
        /// </summary>
        private static IEnumerator PrepareObjectSoundsAsync(GameObject go)
        {
            var preloadingNames = CollectObjectSounds(go);
            if (preloadingNames == null || preloadingNames.Count == 0)
                yield break;

            var soundModule = GameSystem.FindModule<SoundModule>();
            var stateModule = GameSystem.FindModule<MVStateModule>();
            var keyword = "UsedUrgently";
            switch (stateModule.CurrentState)
            {
                case MVStateModule.State.Duel:
                    keyword = "UsedInDuel";
                    break;
            }

            yield return soundModule.LoadSoundGroupsAsync(keyword, preloadingNames.ToArray());
        }
    }
}
