using System;
using Object = UnityEngine.Object;
using System.Threading;

namespace Melvezo
{
    /// <summary>
    /// <para>동기화 제공 bool</para>
    /// 멀티스레드 글로벌 상태 체크용.
    /// </summary>
    public class SyncBool
    {
        /// <summary>
        /// if 0 : false, elif != 0 : ture
        /// </summary>
        private Int32 rawValue;
        
        public SyncBool(bool value = false)
        {
            rawValue = value ? 1 : 0;
        }

        public void Set(bool value)
        {
            // Only 0 or 1 is ever stored, which the == 1 test in Get relies on.
            Interlocked.Exchange(ref rawValue, value ? 1 : 0);
        }


        /// <summary>
        /// Adding 0 reads the current value atomically with a full fence, without changing it.
        /// </summary>
        public bool Get()
        {
            // add으로 가져옴. 성능상이점 있는지 불명확. (아토믹 연산 기준으로)
            return Interlocked.Add(ref rawValue, 0) == 1;
        }

        //if (SyncBool) 형태로 바로 사용할 수 있도록
        public static implicit operator bool(SyncBool var)
        {
            // Converting a null SyncBool throws NullReferenceException.
            return var.Get();
        }
    }

    /// <summary>
    /// 동기화 제공 int.
    /// </summary>
    public class SyncInt
    {
        /// <summary>
        /// 함수를 거치지 않는 직통 교체 - 가급적 Set/Get 함수를 사용하여 주세요.
        /// </summary>
        private Int32 rawValue;
        
        public SyncInt(int value = 0)
        {
            rawValue = value;
        }

        /// <summary>
        /// 값 변경
        /// </summary>
        public void Set(int value)
        {
            Interlocked.Exchange(ref rawValue, value);
        }

        /// <summary>
        /// 저장 값 조회
        /// </summary>
        public int Get()
        {
            // add으로 가져옴. 성능상이점 있는지 불명확. (아토믹 연산 기준으로)
            return Interlocked.Add(ref rawValue, 0);
        }

        /// <summary>
        /// 원자 증가(+1) 연산
        /// </summary>
        public int Increase()
        {
            // Returns the new value; at int.MaxValue it wraps to int.MinValue without throwing.
            return Interlocked.Increment(ref rawValue);
        }
        
        /// <summary>
        /// 원자 감소(-1) 연산
        /// </summary>
        public int Decrese()
        {
            return Interlocked.Decrement(ref rawValue);
        }

        /// <summary>
        /// 원자 더하기 연산
        /// </summary>
        public int Add(int value)
        {
            // Returns the value after the add; overflow wraps, as with Increase.
            return Interlocked.Add(ref rawValue, value);
        }

        /// <summary>
        /// Get/Set 함수를 호출할 필요없이 implcit 형변환 + if 구문 바로 사용 가능하게.
        /// </summary>
        public static implicit operator int(SyncInt var)
        {
            return var.Get();
        }
    }
    
    /// <summary>
    /// Interlocked keeps 64-bit reads and writes whole, even on 32-bit platforms where a plain long
    /// access could tear.
    /// </summary>
    public class SyncLong
    {
        /// <summary>
        /// 함수를 거치지 않는 직통 교체 - 가급적 Set/Get 함수를 사용하여 주세요.
        /// </summary>
        private Int64 rawValue;
        
        public SyncLong(long value = 0)
        {
            rawValue = value;
        }

        public void Set(long value)
        {
            Interlocked.Exchange(ref rawValue, value);
        }

        /// <summary>
        /// 저장 값 조회
        /// </summary>
        public long Get()
        {
            // add으로 가져옴. 성능상이점 있는지 불명확. (아토믹 연산 기준으로)
            return Interlocked.Add(ref rawValue, 0);
        }

        /// <summary>
        /// 원자 증가(+1) 연산
        /// </summary>
        public long Increase()
        {
            return Interlocked.Increment(ref rawValue);
        }
        
        /// <summary>
        /// 원자 감소(-1) 연산
        /// </summary>
        public long Decrese()
        {
            return Interlocked.Decrement(ref rawValue);
        }

        /// <summary>
        /// 원자 더하기 연산
        /// </summary>
        public long Add(int value)
        {
            // The amount is an int widened to long, so one call adds at most int.MaxValue.
            return Interlocked.Add(ref rawValue, value);
        }

        /// <summary>
        /// Get/Set 함수를 호출할 필요없이 implcit 형변환 + if 구문 바로 사용 가능하게.
        /// </summary>
        public static implicit operator long(SyncLong var)
        {
            return var.Get();
        }
    }

}
