using System;

namespace Melvezo
{
	/// <summary>
	/// 엔티티가 GameSystem 의 주입과 디스패처를 쓸지 정합니다. (EntitySystem 이 읽음)
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class EntitySheetAttribute : Attribute
	{
		public bool UseInjection = true;
		public bool UseDispatcher = true;
	}
}
