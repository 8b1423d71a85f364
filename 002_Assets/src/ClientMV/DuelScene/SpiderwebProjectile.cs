/*
 * Flies a particle-system projectile in a straight line at constant speed from the start point to
 * the target. It stays hidden until its tween starts playing. On arrival it runs the caller's
 * callback and then despawns itself.
 */
using System;
using UnityEngine;
using Melvezo;
using DG.Tweening;
using ClientMV.Presentation;
using ClientMV.Data;

namespace ClientMV.DuelScene
{
	class SpiderwebProjectile : BaseProjectile
	{
		public SpiderwebProjectile(ProjectileType type) : base(type)
		{

		}

		protected override void MakePath(GameObject obj, Vector3 fromPosition, Vector3 toPosition, Action onArrive, float duration)
		{
			var projectile = obj.GetComponent<ParticleSystem>();
			// Hiding and stopping the particles first keeps them from showing at their old
			// position before the tween plays.
			projectile.gameObject.SetActive(false);
			projectile.Stop();
			projectile.transform.position = fromPosition;
            projectile.transform.LookAt(toPosition);
			// A SortingGroup is added if the object has none, so the order can always be set.
			projectile.gameObject.GetOrAddComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = 1;

            projectile.transform.position = fromPosition;
			var tweener = projectile.transform.DOMove(toPosition, duration).SetEase(Ease.Linear);
			tweener.OnPlay(() => {
				projectile.gameObject.SetActive(true);
			});
			tweener.OnComplete(() => {
				// The arrival callback runs before Despawn, while the projectile object is still
				// live.
				onArrive?.Invoke();
				Despawn();
			});
			Holder.Add(tweener);
		}
	}
}
