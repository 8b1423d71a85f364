using System;
using System.Collections.Generic;
using System.Diagnostics;
using JetBrains.Annotations;

namespace Melvezo {
    /// <summary>
    /// 뮤텍스 방식의 풀. 하나의 Pool로 모든 타입 사용(타입별로 구분)
    /// 일반 뮤텍스 방식
    /// </summary>
    public class SyncPool {
        private const int DEFAULT_CAPACITY = 8;

        // Lock 오버헤드 vs Dictionary 조작 오버헤드 비교.
        // ConcurrentDictionary는 안씀: 동기화비용&메모리 측면에서 오버헤드 더 큼. 연산이 단순한 구조에선 효율적일 수도 있지만,
        // 정말 잦은 sync 요청이 있어야 효과 있을듯.
        private Dictionary<Type, List<object>> syncPoolMap = new Dictionary<Type, List<object>>();
        
        public SyncPool() {
        }

        /// <summary>
        /// Get from pool
        /// </summary>
        public T Spawn<T>() where T : class, new() {
            var type = typeof(T);
            // One lock guards the map and every type's list; neither collection is safe for
            // concurrent use.
            lock (this.syncPoolMap) {
                var specificTypedPool = this.syncPoolMap.GetOrDefault(type);
                if (specificTypedPool == null) {
                    specificTypedPool = new List<object>(DEFAULT_CAPACITY);
                    this.syncPoolMap.Add(type, specificTypedPool);
                }
                // Lists are keyed by exact runtime type, so a subclass instance despawned here is
                // never returned by Spawn of its base type.
                if (specificTypedPool.Count == 0) {
                    return new T();
                }
                // RemoveLast는 동기화 필요없지만, 개별 메서드는 인라인되지 않으므로
                // 개별 메서드는 모두 indvidual sync체크가 되기 때문에
                // 동기화 상태를 보장하기 위해서는 필요함.
                return specificTypedPool.RemoveLast() as T;
            }
        }

        /// <summary>
        /// Put into pool.
        /// </summary>
        public void Despawn(object obj) {
            // A null obj throws here, before the lock is taken.
            var type = obj.GetType();
            lock (this.syncPoolMap) {
                var specificTypedPool = this.syncPoolMap.GetOrDefault(type);
                if (specificTypedPool == null) {
                    specificTypedPool = new List<object>(DEFAULT_CAPACITY);
                    this.syncPoolMap.Add(type, specificTypedPool);
                }
                // A repeated despawn stores the object twice, so two later Spawn calls get the
                // same instance.
                specificTypedPool.Add(obj);
            }
        }

        /// <summary>
        /// Remove all items from Pool;
        /// </summary>
        public void Clear() {
            lock (this.syncPoolMap) {
                this.syncPoolMap.Clear();
            }
        }

        /// <summary>
        /// Calls to this are compiled out unless SUF_DEBUG is defined at the call site.
        /// </summary>
        [Conditional("SUF_DEBUG")]
        [AssertionMethod]
        private void DebugCheckDuplication(List<object> pool, object obj) {
            if (pool.Contains(obj)) {
                // 디버그용임. 불필요한 new는 무시.
                // ReSharper disable once NotResolvedInText
                throw new Exception("Same object despawned again: " + obj.GetType());
            }
        }
    }
}
