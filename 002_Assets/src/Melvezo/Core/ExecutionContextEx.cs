using System.Threading;

namespace Melvezo.Core
{
	public static class ExecutionContextEx
	{
		/// <summary>
		/// 이 스레드가 만드는 스레드로 ExecutionContext 가 흘러가지 않게 합니다.
		/// </summary>
		public static void SuppressFlow()
		{
			if (!ExecutionContext.IsFlowSuppressed())
			{
				ExecutionContext.SuppressFlow();
			}
		}
	}
}
