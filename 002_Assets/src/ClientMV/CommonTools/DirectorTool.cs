/*
 * Spawns a timeline prefab from EffectPrefabPool and prepares it with PlayInternal. PlayInternal
 * activates the object, runs the caller's initAction, and attaches PlayableDirectorHelper. It then
 * registers a completion callback and plays the timeline, either at once or after a delay. The
 * PlayOnce and PlayOnceDelayed overloads differ only in where the object spawns and in their
 * default arguments. PlayLoop never returns its object automatically, so its caller must pass the
 * object to Destroy.
 */
using System;
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;

namespace ClientMV.CommonTools
{
    /// <summary>
    /// 타임라인(PlayableDirector) 연출 프리팹을 풀에서 꺼내 재생한다. EffectTool 의 타임라인 판.
    /// 한 번 재생(PlayOnce)은 끝나면 onComplete 를 부르고, autoDestroy 면 풀로 돌려보낸다.
    /// </summary>
    public static class DirectorTool
    {
        private static PlayableDirectorHelper PlayInternal(
            GameObject timelineObject,
            bool autoDestroy,
            Action<GameObject> initAction,
            Action onComplete,
            float delay = 0f)
        {
            // The object is activated before initAction, so the caller's setup can touch active
            // components.
            timelineObject.SetActive(true);
            initAction?.Invoke(timelineObject);

            // Initialize runs on every play, because pooled objects come back with a helper from
            // an earlier use.
            var helper = timelineObject.GetOrAddComponent<PlayableDirectorHelper>();
            helper.Initialize();
            helper.SetOnComplete(() =>
            {
                onComplete?.Invoke();
                if (autoDestroy)
                {
                    // This calls DirectorTool.Destroy, not UnityEngine.Object.Destroy, so pooled
                    // objects go back to the pool. It runs after onComplete, so the callback can
                    // still use the object.
                    Destroy(timelineObject);
                }
            });

            // A delay of zero or less plays immediately.
            if (delay > 0f)
            {
                helper.DelayedPlay(delay);
            }
            else
            {
                helper.Play();
            }
            return helper;
        }

        public static void Destroy(GameObject timelineObject)
        {
            var prefabTag = timelineObject.GetComponent<PrefabTag>();
            // Only objects whose PrefabTag has UsePool set are despawned. Any other object,
            // including one without a PrefabTag, is destroyed outright.
            if (prefabTag != null && prefabTag.UsePool)
            {
                EffectPrefabPool.Despawn(timelineObject, true);
            }
            else
                UnityEngine.Object.Destroy(timelineObject);
        }

        /// <summary>
        /// Reads the length from the pool's original prefab without spawning an instance.
        /// </summary>
        public static float GetDuration(string path)
        {
            var original = EffectPrefabPool.GetOriginal(path);
            return original.GetOrAddComponent<PlayableDirectorHelper>().Duration;
        }

        public static PlayableDirectorHelper PlayLoop(
            string timelinePrefabName,
            Transform parent = null,
            Action<GameObject> initAction = null)
        {
            // Uses autoDestroy false and no completion callback, so the object stays until it is
            // passed to Destroy.
            return PlayInternal(EffectPrefabPool.Spawn(timelinePrefabName, parent), false, initAction, null);
        }

        public static PlayableDirectorHelper PlayOnceDelayed(
            string timelinePrefabName,
            Transform spawnTarget,
            float delay,
            Action<GameObject> initAction = null,
            Action onComplete = null,
            bool autoDestroy = true)
        {
            return PlayInternal(EffectPrefabPool.Spawn(timelinePrefabName, spawnTarget), autoDestroy, initAction, onComplete, delay);
        }

        // spawnTarget 아래에 만들고, 위치/회전을 주면 그 월드 위치/회전에 둔다
        public static PlayableDirectorHelper PlayOnceDelayed(
            string timelinePrefabName,
            Transform spawnTarget,
            float delay,
            Vector3? spawnPosition,
            Quaternion? spawnRotation,
            bool autoDestroy = true)
        {
            // The position and rotation are applied in initAction, after the object is parented
            // under spawnTarget, so they are world values. A null argument keeps whatever the
            // spawn gave.
            return PlayOnceDelayed(timelinePrefabName, spawnTarget, delay, go =>
            {
                if (spawnPosition.HasValue)
                    go.transform.position = spawnPosition.Value;
                if (spawnRotation.HasValue)
                    go.transform.rotation = spawnRotation.Value;
            }, null, autoDestroy);
        }

        public static PlayableDirectorHelper PlayOnce(
            string timelinePrefabName,
            Transform parent = null,
            Action<GameObject> initAction = null,
            Action onComplete = null,
            bool autoDestroy = true)
        {
            return PlayInternal(EffectPrefabPool.Spawn(timelinePrefabName, parent), autoDestroy, initAction, onComplete);
        }

        public static PlayableDirectorHelper PlayOnce(string timelinePrefabName, Transform parent, bool autoDestroy)
        {
            return PlayOnce(timelinePrefabName, parent, null, null, autoDestroy);
        }

        public static PlayableDirectorHelper PlayOnce(
            string timelinePrefabName,
            Vector3 position,
            Quaternion rotation,
            Action<GameObject> initAction = null,
            Action onComplete = null,
            bool autoDestroy = true)
        {
            // Spawns directly at a world position and rotation with no parent. The two empty
            // strings are passed to the pool as they are.
            var timelineObject = EffectPrefabPool.Spawn(timelinePrefabName, string.Empty, string.Empty, position, rotation);
            return PlayInternal(timelineObject, autoDestroy, initAction, onComplete);
        }
    }
}
