using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;

namespace Melvezo {
    /// <summary>
    /// 뮤텍스 방식의 타입별 풀.
    /// 일반 뮤텍스 방식
    /// </summary>
    public class SyncPool<T> where T: class, new() {

        /// <summary>
        /// This list is also the lock object, and only the constructors assign it, so every lock
        /// uses the same monitor.
        /// </summary>
        private List<T> pool;
        public SyncPool() {
            this.pool = new List<T>();
        }

        /// <summary>
        /// Capacity only presizes the list; Spawn still creates new objects until some are
        /// despawned.
        /// </summary>
        public SyncPool(int capacity) {
            this.pool = new List<T>(capacity);
        }

        /// <summary>
        /// Get from pool
        /// </summary>
        public T Spawn() {
            lock (this.pool) {
                // LIFO: the most recently despawned object is reused first.
                return this.pool.Count == 0 ? new T() : this.pool.RemoveLast();
            }
        }

        /// <summary>
        /// Put into pool.
        /// </summary>
        public void Despawn(T obj) {
            lock (this.pool) {
                this.pool.Add(obj);
            }
        }

        /// <summary>
        /// Remove all items from Pool;
        /// </summary>
        public void Clear() {
            lock (this.pool) {
                this.pool.Clear();
            }
        }

        [Conditional("SUF_DEBUG")]
        [AssertionMethod]
        private void DebugCheckDuplication(T obj) {
            if (this.pool.Contains(obj)) {
                // 디버그용임. 불필요한 new는 무시.
                // ReSharper disable once NotResolvedInText
                throw new Exception("Same object despawned again: " + obj.GetType());
            }
        }
        
    }

    
}
