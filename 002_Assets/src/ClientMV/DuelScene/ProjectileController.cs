/*
 * Ends a projectile effect by first hiding every object in OnArriveOff, then, after DespawnDelay,
 * showing them again and returning this object to EffectPrefabPool.
 */
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;
using ClientMV.Data;
using ClientMV.Presentation;
using IxmeZa;

namespace ClientMV.DuelScene
{
	[DisallowMultipleComponent()]
	public partial class ProjectileController : MonoBehaviour
	{
		public void CompleteAction()
		{
			var sampleSequence = DOTween.Sequence();

			sampleSequence.AppendCallbackFix(() => SetActiveOnArriveObjects(false));
			// Switching the objects back on before despawning means the pooled instance has them
			// active when it is reused.
			sampleSequence.AppendDelayedCallback(DespawnDelay, () => { SetActiveOnArriveObjects(true); EffectPrefabPool.Despawn(gameObject, true); });
		}

		public void SetActiveOnArriveObjects(bool active)
		{
			// An empty OnArriveOff changes nothing.
			foreach(var obj in OnArriveOff)
				obj.SetActive(active);
		}

		// 내부 함수
		//--------------------------------------------------------------------------------
		void HideArriveObjects()
		{
			SetActiveOnArriveObjects(false);
		}

		void RestoreAndDespawn()
		{
			SetActiveOnArriveObjects(true);
			EffectPrefabPool.Despawn(gameObject, true);
		}
	}	
}
