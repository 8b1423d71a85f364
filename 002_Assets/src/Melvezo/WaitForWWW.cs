using System.Collections;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// WWW 가 끝날 때까지 매 Update 마다 확인하며 기다립니다.
	/// </summary>
	public class WaitForWWW : IEnumerator
	{
		public WWW Www { get; private set; }

		public WaitForWWW(WWW www)
		{
			Www = www;
		}

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return !Www.isDone;
		}

		public void Reset()
		{
		}
	}
}
