using System;
using System.Collections.Generic;
using System.Threading;
using JetBrains.Annotations;


namespace Melvezo
{
    /// <summary>
    /// Same per-thread scheme as TlsPool, but for a single type. capacity is the starting list
    /// capacity of each thread's pool.
    /// </summary>
    public class TlsPool<T> where T : class, new()
    {
        private int initialCapacity;
        private LocalDataStoreSlot slot;


        /// <summary>
        /// 생성자
        /// </summary>
        public TlsPool(int capacity = 0)
        {
            initialCapacity = capacity;
            slot = Thread.AllocateDataSlot();
        }


        /// <summary>
        /// 객체를 꺼낸다
        /// </summary>
        public T Spawn()
        {
            return GetInstance().Spawn();
        }


        /// <summary>
        /// 객체를 꺼낸다. 풀이 비어있으면 null
        /// </summary>
        public T SpawnIfCapable()
        {
            return GetInstance().SpawnIfCapable();
        }


        /// <summary>
        /// 객체를 풀에 넣는다
        /// </summary>
        public void Despawn(T obj)
        {
            GetInstance().Despawn(obj);
        }

        
        /// <summary>
        /// 내부 풀을 비운다
        /// </summary>
        public void Clear()
        {
            GetInstance().Clear();
        }


        /// <summary>
        /// TLS에 보관된 인스턴스를 가져온다
        /// TLS에 없으면 생성하여 보관한다
        /// </summary>
        public Instance GetInstance()
        {
            var t = Thread.GetData(slot) as Instance;
            if (t == null)
            {
                // Each thread's pool reserves initialCapacity slots up front.
                t = new Instance(initialCapacity);
                Thread.SetData(slot, t);
            }
            return t;
        }


        public class Instance
        {
            List<T> pool;


            /// <summary>
            /// 생성자
            /// </summary>
            public Instance(int initialCapacity)
            {
                pool = new List<T>(initialCapacity);
            }


            /// <summary>
            /// 객체를 꺼낸다
            /// </summary>
            public T Spawn()
            {
                // The most recently despawned object comes out first.
                if (pool.Count != 0) return pool.RemoveLast();

                return new T();
            }


            /// <summary>
            /// 객체를 꺼낸다. 풀이 비어있으면 null
            /// </summary>
            public T SpawnIfCapable()
            {
                if (pool.Count != 0) return pool.RemoveLast();

                return null;
            }


            /// <summary>
            /// 객체를 풀에 넣는다
            /// </summary>
            public void Despawn(T obj)
            {
                // A second despawn of the same object is only caught when SUF_DEBUG is defined.
                DebugCheckDuplication(obj);

                pool.Add(obj);
            }


            /// <summary>
            /// 내부 풀을 비운다
            /// </summary>
            public void Clear()
            {
                pool.Clear();
            }


            /// <summary>
            /// Calls are removed unless SUF_DEBUG is defined. When present, the check is a linear
            /// scan of the pool.
            /// </summary>
            [System.Diagnostics.Conditional("SUF_DEBUG"), AssertionMethod]
            void DebugCheckDuplication(T obj)
            {
                if (pool.Contains(obj)) throw new Exception("Same object despawned again: " + obj.GetType());
            }
        }
    }
}
