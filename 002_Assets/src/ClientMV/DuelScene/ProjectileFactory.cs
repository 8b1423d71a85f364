using System;
using ClientMV.Data;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// 투사체 종류에 맞는 투사체를 만듭니다. prefabPath 가 비어 있으면 그 종류의 ProjectileData 의 프리팹을 씁니다.
	/// </summary>
	public static class ProjectileFactory
	{
		public static BaseProjectile CreateProjectile(ProjectileType type, string prefabPath)
		{
			BaseProjectile projectile;
			switch (type)
			{
				case ProjectileType.OnScreen:
					projectile = new OnScreenProjectile(type);
					break;
				case ProjectileType.Spiderweb:
					projectile = new SpiderwebProjectile(type);
					break;
				default:
					throw new ArgumentOutOfRangeException("type", type, "no projectile class for this type");
			}

			projectile.PrefabPath = prefabPath;
			return projectile;
		}
	}
}
