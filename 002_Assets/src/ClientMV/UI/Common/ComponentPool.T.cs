/*
 * A generic pool of Unity components cloned from one prefab. Spawn reuses a queued instance or
 * instantiates a new one, and records it as live. Despawn removes it from the live list and either
 * queues it or destroys it when the queue already holds more than buffer items. UpdateForDespawn
 * despawns every live instance the predicate matches. The pool never changes an instance's active
 * state itself, so any activation or reset happens only in the onSpawn and onDespawn callbacks.
 */
using System.Collections.Generic;
using IxmeZa;
using UnityEngine;
using Melvezo;
using System;

namespace ClientMV.UI.Common
{
    public class ComponentPool<T> where T : Component
    {
        private readonly Queue<T> pool = new Queue<T>();
        private readonly List<T> instantiatedPrefabs = new List<T>();
        private int buffer;
        private T prefab;
        private Transform transform;
        private Action<T> onSpawn;
        private Action<T> onDespawn;
        private Predicate<T> matchForDespawn;

        public ComponentPool(T prefab, Transform transform = null, int buffer = 10, Action<T> onSpawn = null, Action<T> onDespawn = null, Predicate<T> matchForDespawn = null)
        {
            this.prefab = prefab;
            this.transform = transform;
            this.buffer = buffer;
            this.onSpawn = onSpawn;
            this.onDespawn = onDespawn;
            this.matchForDespawn = matchForDespawn;

            // Clones copy this inactive state, so new instances start hidden unless onSpawn
            // activates them.
            this.prefab.SetActive(false);
        }

        public T Spawn(Transform transform = null)
        {
            // The parent argument only affects newly instantiated objects; reused instances keep
            // whatever parent they had.
            T poolList = (pool.Count == 0) ?
                UnityEngine.Object.Instantiate(prefab, transform ?? this.transform) :
                pool.Dequeue();

            if (onSpawn != null)
                onSpawn(poolList);

            instantiatedPrefabs.Add(poolList);

            return poolList;
        }

        public void Despawn(T instance)
        {
            if (onDespawn != null)
                onDespawn(instance);
            if (instantiatedPrefabs.Contains(instance))
            {
                instantiatedPrefabs.Remove(instance);
            }

            // The size check runs before enqueueing, so the queue can hold buffer + 1 items. With
            // buffer 10, the 11th returned instance is still queued and the 12th is destroyed.
            if (pool.Count > buffer)
            {
                instance.DestroySelf();
                return;
            }

            pool.Enqueue(instance);
        }

        public void UpdateForDespawn()
        {
            if (matchForDespawn == null || instantiatedPrefabs.Count == 0)
            {
                return;
            }
            
            // Walks the list backwards because Despawn removes entries from instantiatedPrefabs
            // during the loop.
            for (var i = instantiatedPrefabs.Count; i > 0; i--)
            {
                var component = instantiatedPrefabs[i - 1];
                if (matchForDespawn(component))
                {
                    Despawn(component);
                }
            }
        }
    }
}
