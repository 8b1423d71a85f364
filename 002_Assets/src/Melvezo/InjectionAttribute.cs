using System;
using JetBrains.Annotations;

namespace Melvezo
{
	/// <summary>
	/// 등록된 모듈(또는 객체, 엔티티)을 GameSystem.Inject() 때 채워 넣을 필드나 프로퍼티.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	[MeansImplicitUse(ImplicitUseKindFlags.Assign)]
	public class InjectionAttribute : Attribute
	{
		// 같은 타입이 이름으로 나뉘어 등록된 경우의 이름.
		public object Name;

		// 타입 대신 타입 이름으로 찾을 때.
		public string TypeName;

		// 아직 등록되지 않았으면 등록될 때 채웁니다.
		public bool PostInject;

		// 찾지 못해도 에러가 아닙니다.
		public bool CanBeNull;

		public InjectionAttribute()
		{
		}

		public InjectionAttribute(object name)
		{
			Name = name;
		}
	}
}
