/*
 * Fires one pooled effect object along a path that a subclass builds. The constructor looks up the
 * type's ProjectileData once. Fire spawns the prefab, using PrefabPath instead of the data's
 * prefab when it is non-empty, and passes the object, both endpoints, the arrival callback and the
 * data's Duration to MakePath.
 */
using System;
using UnityEngine;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// 투사체 하나: 프리팹을 풀에서 꺼내 MakePath 가 만든 경로로 날리고, 도착하면 풀에 돌려줍니다.
	/// 날아가는 시간은 그 종류의 ProjectileData 에서 읽습니다.
	/// </summary>
	public abstract class BaseProjectile
	{
		GameObject projectileObject;

		protected BaseProjectile(ProjectileType type)
		{
			Type = type;
			Data = DB.PresentationDataRepository.Data.ProjectileData.GetData(type, false);
		}

		public ProjectileType Type { get; private set; }

		public ProjectileBaseData Data { get; private set; }

		public string PrefabPath { get; set; }

		public void Fire(Transform parent, Vector3 fromPosition, Vector3 toPosition, Action onArrive)
		{
			var prefabPath = string.IsNullOrEmpty(PrefabPath) ? Data.ProjectilePrefab : PrefabPath;
			projectileObject = EffectPrefabPool.Spawn(prefabPath, parent);
			MakePath(projectileObject, fromPosition, toPosition, onArrive, Data.Duration);
		}

		protected abstract void MakePath(GameObject obj, Vector3 fromPosition, Vector3 toPosition, Action onArrive, float duration);

		protected void Despawn()
		{
			if (projectileObject == null)
				return;

			EffectPrefabPool.Despawn(projectileObject);
			// Clearing the field makes a second Despawn return early instead of handing the same
			// pooled object back twice.
			projectileObject = null;
		}
	}
}
