using Melvezo.Core;
using UnityEngine;

namespace Melvezo
{
	/// <summary> 요 클래스를 상속한 클래스 안에 즉시실행 코드를 적을 수 있게 된다 </summary>
	/// <remarks>
	/// ImmediateCodeBase를 상속한 후 Run 메소드를 오버라이드하여 코드를 구현하면 된다.
	/// </remarks>
	public abstract class ImmediateCodeBase
	{
		protected ImmediateCodeBase()
		{
		}

		// 이 클래스의 메소드를 실행하는 Chore가 취소되었을 때 함께 취소되었으면 하는 Chore의 존재가 있다면
		// 이 프로퍼티를 구현해서 true를 반환하도록 한다.
		// 기본값은 false
		public virtual bool CancelChoresFromPreviousAssembly
		{
			get { return false; }
		}

		/// <summary>
		/// Run and Cleanup do nothing by default, so a subclass overrides only the ones it needs.
		/// </summary>
		public virtual void Run()
		{
		}

		public virtual void Cleanup()
		{
		}
	}
}
