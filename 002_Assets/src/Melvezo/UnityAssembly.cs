using System.Reflection;

namespace Melvezo
{
	/// <summary>
	/// 유니티가 컴파일한 게임 스크립트 어셈블리.
	/// </summary>
	public static class UnityAssembly
	{
		public static Assembly Script
		{
			get { return typeof(UnityAssembly).Assembly; }
		}
	}
}
