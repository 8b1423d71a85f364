/*
 * Hides the on-arrive objects at once, then after DespawnDelay re-enables them and returns the
 * projectile to the effect pool.
 */
using ClientMV.Presentation;
using DG.Tweening;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
	[DisallowMultipleComponent]
	public partial class ProjectileController : MonoBehaviour
	{
		public void CompleteAction()
		{
			Sequence s = DOTween.Sequence();
			s.AppendCallbackFix(delegate()
			{
				this.SetActiveOnArriveObjects(false);
			});
			s.AppendDelayedCallback(this.DespawnDelay, delegate()
			{
				// Restored before despawning so a reused pooled instance starts with them active.
				this.SetActiveOnArriveObjects(true);
				EffectPrefabPool.Despawn(base.gameObject, true);
			});
		}

		public void SetActiveOnArriveObjects(bool active)
		{
			foreach (GameObject gameObject in this.OnArriveOff)
			{
				gameObject.SetActive(active);
			}
		}
	}
}
