using System.Collections;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// AsyncOperation 이 끝날 때까지 매 Update 마다 확인하며 기다립니다.
	/// </summary>
	public class WaitForAsyncOperation : IEnumerator
	{
		public AsyncOperation Operation { get; private set; }

		public WaitForAsyncOperation(AsyncOperation operation)
		{
			Operation = operation;
		}

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return !Operation.isDone;
		}

		public void Reset()
		{
		}
	}
}
