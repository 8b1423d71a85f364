using System;

namespace Melvezo
{
	/// <summary>
	/// 로드할 때 모듈로 등록될 클래스. AssemblyCatalog 가 이 속성을 가진 타입을 모읍니다.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class RegisterOnLoadAttribute : Attribute
	{
		// 플레이 모드에서는 등록하지 않습니다(에디터 전용).
		public bool DontLoadOnPlayMode;
	}
}
