using System;
using JetBrains.Annotations;

namespace Melvezo
{
	/// <summary>
	/// 프리팹에서 만든 인스턴스. 멤버에 붙으면 PrefabPool.Inject() 가 만들어 넣고,
	/// 클래스에 붙으면 InjectionHelper.Fill() 이 그 클래스의 [SceneObject] 를 찾기 전에 인스턴스(InstanceName)가 없으면 만듭니다.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property)]
	[MeansImplicitUse(ImplicitUseKindFlags.Assign)]
	public class PrefabAttribute : Attribute
	{
		// Resources 안의 프리팹 경로. '#' 뒤는 같은 프리팹의 인스턴스를 나누는 Id.
		public string PrefabName;

		// 인스턴스의 이름. 없으면 프리팹 이름.
		public string InstanceName;

		// 인스턴스를 붙일 부모의 경로.
		public string ParentPath;

		// 멤버에 넣을 것이 인스턴스 안의 자식이면 그 경로.
		public string ChildPath;

		// PrefabPool 의 풀에서 꺼내 씁니다.
		public bool UsePool;

		public bool DoNotInitializeTransform;

		public PrefabAttribute(string prefabName)
		{
			PrefabName = prefabName;
		}

		public PrefabAttribute(string prefabName, string instanceName)
		{
			PrefabName = prefabName;
			InstanceName = instanceName;
		}
	}
}
