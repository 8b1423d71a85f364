/*
 * Keeps a separate object pool per thread and per TlsPool object. Each TlsPool allocates its own
 * unnamed thread data slot, and GetInstance lazily creates the calling thread's Instance in it.
 * Instance files released objects in lists keyed by their runtime type and hands them back before
 * creating new ones. An object spawned on one thread and despawned on another joins the second
 * thread's pool.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using JetBrains.Annotations;


namespace Melvezo
{
    public class TlsPool
    {
        private LocalDataStoreSlot slot;


        /// <summary>
        /// 생성자
        /// </summary>
        public TlsPool()
        {
            slot = Thread.AllocateDataSlot();
        }


        /// <summary>
        /// 객체를 꺼낸다
        /// </summary>
        public T Spawn<T>() where T : class, new()
        {
            return GetInstance().Spawn<T>();
        }


        /// <summary>
        /// 객체를 풀에서 꺼낸다
        /// </summary>
        public T SpawnIfCapable<T>() where T : class
        {
            return GetInstance().SpawnIfCapable<T>();
        }


        /// <summary>
        /// 객체를 꺼낸다
        /// </summary>
        public object Spawn(Type t)
        {
            return GetInstance().Spawn(t);
        }


        /// <summary>
        /// 객체를 풀에 넣는다
        /// </summary>
        public void Despawn(object obj)
        {
            GetInstance().Despawn(obj);
        }

        
        /// <summary>
        /// 내부 풀을 비운다
        /// </summary>
        public void Clear()
        {
            // Clears only the calling thread's pool; other threads keep theirs.
            GetInstance().Clear();
        }


        /// <summary>
        /// TLS에 보관된 인스턴스를 가져온다
        /// TLS에 없으면 생성하여 보관한다
        /// </summary>
        public Instance GetInstance()
        {
            // Thread.GetData returns null for a thread that has never stored into this slot, which
            // triggers the lazy creation.
            var t = Thread.GetData(slot) as Instance;
            if (t == null)
            {
                t = new Instance();
                Thread.SetData(slot, t);
            }
            return t;
        }


        public class Instance
        {
            Dictionary<Type, List<object>> objMap;


            /// <summary>
            /// 생성자
            /// </summary>
            public Instance()
            {
                objMap = new Dictionary<Type, List<object>>();
            }


            /// <summary>
            /// 객체를 꺼낸다
            /// </summary>
            public T Spawn<T>() where T : class, new()
            {
                var sameTypeList = objMap.GetOrNew(typeof(T));
                if (sameTypeList.Count != 0) return sameTypeList.RemoveLast() as T;

                return new T();
            }


            /// <summary>
            /// 객체를 풀에서 가져온다
            /// 풀이 비어있으면 null을 반환한다
            /// </summary>
            public T SpawnIfCapable<T>() where T : class
            {
                var sameTypeList = objMap.GetOrNew(typeof(T));
                if (sameTypeList.Count != 0) return sameTypeList.RemoveLast() as T;

                return null;
            }


            /// <summary>
            /// 객체를 꺼낸다
            /// </summary>
            public object Spawn(Type t)
            {
                var sameTypeList = objMap.GetOrNew(t);
                if (sameTypeList.Count != 0) return sameTypeList.RemoveLast();

                // Activator.CreateInstance needs a public parameterless constructor on t and
                // throws otherwise.
                return Activator.CreateInstance(t);
            }


            /// <summary>
            /// 객체를 풀에 넣는다
            /// </summary>
            public void Despawn(object obj)
            {
                // Keyed by the object's runtime type, so a derived object released here is only
                // handed back by requests for that derived type, not its base. A null obj throws
                // at GetType.
                var sameTypeList = objMap.GetOrNew(obj.GetType());

                DebugCheckDuplication(sameTypeList, obj);

                sameTypeList.Add(obj);
            }


            /// <summary>
            /// 내부 풀을 비운다
            /// </summary>
            public void Clear()
            {
                objMap.Clear();
            }


            /// <summary>
            /// The Conditional attribute drops every call to this check unless SUF_DEBUG is defined
            /// where the call is compiled, so a double release is only caught in such builds.
            /// </summary>
            [System.Diagnostics.Conditional("SUF_DEBUG"), AssertionMethod]
            void DebugCheckDuplication(List<object> pool, object obj)
            {
                if (pool.Contains(obj)) throw new Exception("Same object despawned again: " + obj.GetType());
            }
        }
    }
}
