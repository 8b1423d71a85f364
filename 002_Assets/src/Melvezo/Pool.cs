using System;
using System.Collections.Generic;

namespace Melvezo
{
	/// <summary>
	/// 타입별로 객체를 모아 두고 다시 쓰는 풀. 한 스레드에서만 씁니다. (여러 스레드는 SyncPool)
	/// </summary>
	public class Pool
	{
		private Dictionary<Type, List<object>> poolMap = new Dictionary<Type, List<object>>();

		public T Spawn<T>() where T : class, new()
		{
			var pool = poolMap.GetOrDefault(typeof(T));
			if (pool == null || pool.Count == 0)
			{
				return new T();
			}
			return pool.RemoveLast() as T;
		}

		public void Despawn(object obj)
		{
			poolMap.GetOrNew(obj.GetType()).Add(obj);
		}

		public void Clear()
		{
			poolMap.Clear();
		}
	}
}
