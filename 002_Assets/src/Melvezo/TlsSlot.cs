/*
 * Holds one reference per thread in its own unnamed data slot; Set affects only the calling
 * thread.
 */
using System;
using System.Threading;


namespace Melvezo
{
    public class TlsSlot<T> where T : class
    {
        LocalDataStoreSlot slot;


        /// <summary>
        /// 생성자
        /// </summary>
        public TlsSlot()
        {
            slot = Thread.AllocateDataSlot();
        }


        /// <summary>
        /// 값 읽기
        /// </summary>
        public T Get()
        {
            return Thread.GetData(slot) as T;
        }


        /// <summary>
        /// 값 설정
        /// </summary>
        public void Set(T data)
        {
            Thread.SetData(slot, data);
        }


        /// <summary>
        /// Reads the current thread's value, which is null until that thread calls Set.
        /// </summary>
        public static implicit operator T(TlsSlot<T> slot)
        {
            return slot.Get();
        }
    }
}
