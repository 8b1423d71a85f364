/*
 * Spawns visual effects from EffectPrefabPool, attaches and configures an EffectController, and
 * starts their particle sounds on a MusicLane. Each public Play method builds a spawn delegate and
 * picks a lane. The lane comes from a Character or Slot above the parent, or from the world
 * position. The method then hands off to PlayInternal, which activates, processes and registers
 * the effect. Destroy reverses that registration and either returns the object to the pool or
 * destroys it. Duration queries read the EffectController.
 */
using System;
using System.Collections.Generic;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.Sound;
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.CommonTools
{
    public static class EffectTool
    {
        /// <summary>
        /// Shared path for every Play method. The object is spawned, activated, passed to
        /// EffectPolisher, given an EffectController carrying autoDestroy and onComplete, and added
        /// to Holder before any delay applies. initAction and the Particle and ParticleLoop sound
        /// groups run only after that setup, either at once or inside the delayed callback.
        /// </summary>
        private static GameObject PlayInternal(
            Func<GameObject> spawnFromPoolFunc,
            bool autoDestroy = true,
            Action<GameObject> initAction = null,
            Action onComplete = null,
            MusicLane lane = MusicLane.Center,
            bool muteSound = false,
            bool isDelayed = false,
            float delay = 0f)
        {
            var effectObject = spawnFromPoolFunc();
            effectObject.SetActive(true);
            
            // Process receives the variable by ref, so every later step and the return value use
            // whatever object it leaves in effectObject.
            EffectPolisher.Process(ref effectObject);

            var controller = effectObject.GetOrAddComponent<EffectController>();
            controller.SelfDestroyAfterComplete = autoDestroy;
            controller.OnComplete = onComplete;
            Holder.Add(controller);

            // Delayed path: the object is registered now but hidden and returned inactive.
            // Activation, initAction and sound happen only when the callback passed with delay
            // runs, so callers must not expect the effect to be visible or initialised on return.
            if (isDelayed)
            {
                effectObject.SetActive(false);
                DOVirtualEx.DelayedCallFix(delay, () =>
                {
                    effectObject.SetActive(true);
                    
                    initAction?.Invoke(effectObject);

                    var tag = effectObject.GetComponent<SoundTag>();
                    // Sound is skipped when muteSound is set or the effect has no SoundTag; the
                    // one-shot and loop groups play on the same lane.
                    if (!muteSound && tag != null)
                    {
                        tag.PlaySoundGroup(SoundType.Particle, lane);
                        tag.PlaySoundGroup(SoundType.ParticleLoop, lane);
                    }
                });

                return effectObject;
            }

            // Immediate path: initAction runs after the controller is set up and before sound
            // starts, so it can adjust the object's transform first.
            initAction?.Invoke(effectObject);

            var lpTag = effectObject.GetComponent<SoundTag>();
            if (!muteSound && lpTag != null)
            {
                lpTag.PlaySoundGroup(SoundType.Particle, lane);
                lpTag.PlaySoundGroup(SoundType.ParticleLoop, lane);
            }

            return effectObject;
        }

        /// <summary>
        /// Releases an effect started here. It leaves Holder and any looping sound is stopped. The
        /// object returns to EffectPrefabPool only when its PrefabTag has UsePool set; otherwise,
        /// including when there is no PrefabTag, it is destroyed outright.
        /// </summary>
        public static void Destroy(GameObject effectObj)
        {
            Holder.Remove(effectObj.GetComponent<EffectController>());
            var tag = effectObj.GetComponent<SoundTag>();
            if (tag != null)
            {
                tag.StopLoop();
            }
            
            var prefabTag = effectObj.GetComponent<PrefabTag>();
            if (prefabTag != null && prefabTag.UsePool)
            {
                EffectPrefabPool.Despawn(effectObj, true);
            }
            else
                UnityEngine.Object.Destroy(effectObj);
        }
        
        /// <summary>
        /// Reads the duration from the instance's EffectController, adding one first if it is
        /// missing, so calling this on a plain object leaves a new component on it.
        /// </summary>
        public static float GetTotalDuration(GameObject gameObject)
        {
            var effectObject = gameObject.GetOrAddComponent<EffectController>();

            return effectObject.Duration;
        }

        /// <summary>
        /// Looks up the pool's original for path instead of spawning, and adds an EffectController
        /// to that object when it has none, so the query can change the object GetOriginal returns.
        /// </summary>
        public static float GetDuration(string path)
        {
            var gameObject = EffectPrefabPool.GetOriginal(path);
            return gameObject.GetOrAddComponent<EffectController>().Duration;
        }
        
        /// <summary>
        /// Starts an effect with self-destroy off and no completion callback, so ending it is up to
        /// the caller, for example through Destroy. Lane choice: a Character above parent that has
        /// a Slot gives that slot's Column. Otherwise a Slot above parent gives its Column, and
        /// failing both the lane is Center; e.g. a parent under a Character in column 2 gives
        /// (MusicLane)2.
        /// </summary>
        public static GameObject PlayLoop(
            string effectPrefabName,
            Transform parent = null,
            Action<GameObject> initAction = null)
        {
            Func<GameObject> action = () => EffectPrefabPool.Spawn(effectPrefabName, parent);
            var lane = MusicLane.Center;
            if (parent != null)
            {
                var character = parent.GetComponentInParent<Character>();
                // A Character without a Slot does not end the search; the nearest Slot among the
                // parents is tried next.
                if (character != null && character.Slot != null)
                {
                    lane = (MusicLane) character.Slot.Column;
                }
                else
                {
                    var slot = parent.GetComponentInParent<Slot>();
                    if (slot != null)
                    {
                        lane = (MusicLane) slot.Column;
                    }
                }
            }

            return PlayInternal(action, false, initAction, null, lane);
        }

        /// <summary>
        /// The lane comes from SoundModule.CalculateLaneByPosition on the world position, since
        /// there is no parent to inspect.
        /// </summary>
        public static GameObject PlayLoop(
            string effectPrefabName,
            Vector3 position,
            Quaternion rotation,
            Action<GameObject> initAction = null)
        {
            Func<GameObject> action = () => EffectPrefabPool.Spawn(effectPrefabName, string.Empty, string.Empty, position, rotation);

            var lane = SoundModule.CalculateLaneByPosition(position);

            return PlayInternal(action, false, initAction, null, lane);
        }

        /// <summary>
        /// Uses the same lane rules as PlayLoop with a parent. The delay and muteSound are
        /// forwarded so PlayInternal takes its hidden, delayed path.
        /// </summary>
        public static GameObject PlayOnceDelayed(
            string effectPrefabName,
            float delay,
            Transform parent = null,
            bool autoDestroy = true,
            Action<GameObject> initAction = null,
            Action onComplete = null,
            bool muteSound = false)
        {
            Func<GameObject> action = () => EffectPrefabPool.Spawn(effectPrefabName, parent);
            var lane = MusicLane.Center;
            if (parent != null)
            {
                var character = parent.GetComponentInParent<Character>();
                if (character != null && character.Slot != null)
                {
                    lane = (MusicLane) character.Slot.Column;
                }
                else
                {
                    var slot = parent.GetComponentInParent<Slot>();
                    if (slot != null)
                    {
                        lane = (MusicLane) slot.Column;
                    }
                }
            }

            return PlayInternal(action, autoDestroy, initAction, onComplete, lane, muteSound, true, delay);
        }

        // spawnTarget 아래에 만들고, 위치/회전을 주면 그 월드 위치/회전에 둔다
        public static GameObject PlayOnceDelayed(
            string effectPrefabName,
            float delay,
            Transform spawnTarget,
            Vector3? spawnPosition,
            Quaternion? spawnRotation,
            bool autoDestroy = true)
        {
            // Position and rotation are applied inside initAction, which runs only when the delay
            // ends, so until then the object keeps the pose Spawn gave it under spawnTarget. No
            // onComplete is set and sound is not muted.
            return PlayOnceDelayed(effectPrefabName, delay, spawnTarget, autoDestroy, go =>
            {
                if (spawnPosition.HasValue)
                    go.transform.position = spawnPosition.Value;
                if (spawnRotation.HasValue)
                    go.transform.rotation = spawnRotation.Value;
            });
        }

        /// <summary>
        /// Plays a one-shot effect under parent right away; the lane follows the same Character,
        /// then Slot, then Center order as PlayLoop.
        /// </summary>
        public static GameObject PlayOnce(
            string effectPrefabName,
            Transform parent = null,
            bool autoDestroy = true,
            Action<GameObject> initAction = null,
            Action onComplete = null,
            bool muteSound = false)
        {
            Func<GameObject> action = () => EffectPrefabPool.Spawn(effectPrefabName, parent);
            var lane = MusicLane.Center;
            if (parent != null)
            {
                var character = parent.GetComponentInParent<Character>();
                if (character != null && character.Slot != null)
                {
                    lane = (MusicLane) character.Slot.Column;
                }
                else
                {
                    var slot = parent.GetComponentInParent<Slot>();
                    if (slot != null)
                    {
                        lane = (MusicLane) slot.Column;
                    }
                }
            }

            return PlayInternal(action, autoDestroy, initAction, onComplete, lane, muteSound);
        }

        /// <summary>
        /// The lane is taken from parent alone, so with a null parent it stays Center even though a
        /// position is given, unlike the position-only overload, which derives it from position.
        /// </summary>
        public static GameObject PlayOnce(
            string effectPrefabName,
            Transform parent,
            Vector3 position,
            Quaternion rotation,
            bool autoDestroy = true,
            Action<GameObject> initAction = null,
            Action onComplete = null)
        {
            Func<GameObject> action = () => EffectPrefabPool.Spawn(effectPrefabName, parent, string.Empty, position, rotation);
            var lane = MusicLane.Center;
            if (parent != null)
            {
                var character = parent.GetComponentInParent<Character>();
                if (character != null && character.Slot != null)
                {
                    lane = (MusicLane) character.Slot.Column;
                }
                else
                {
                    var slot = parent.GetComponentInParent<Slot>();
                    if (slot != null)
                    {
                        lane = (MusicLane) slot.Column;
                    }
                }
            }

            return PlayInternal(action, autoDestroy, initAction, onComplete, lane);
        }


        /// <summary>
        /// Spawns with no parent at the given pose; muteSound cannot be passed here, so sound
        /// always plays when a SoundTag exists.
        /// </summary>
        public static GameObject PlayOnce(
            string effectPrefabName,
            Vector3 position,
            Quaternion rotation,
            bool autoDestroy = true,
            Action<GameObject> initAction = null,
            Action onComplete = null)
        {
            Func<GameObject> action = () => EffectPrefabPool.Spawn(effectPrefabName, string.Empty, string.Empty, position, rotation);
            var lane = SoundModule.CalculateLaneByPosition(position);

            return PlayInternal(action, autoDestroy, initAction, onComplete, lane);
        }
    }
}
