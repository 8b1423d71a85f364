/*
 * Fades a popup's CanvasGroup in or out. Each call first kills the tween stored under this
 * transform's hash in ActiveTweenPool, so an open and a close never run at once.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

using Melvezo;
using IxmeZa;
using ClientMV.Data;
using ClientMV.Protocol;
using EvtaRel;

namespace ClientMV.UI
{
	[RequireComponent(typeof(CanvasGroup))] 
    public class PopupPresentation : MVUIPartBehaviour
    {
		[SceneObject("./")]
		private CanvasGroup canvasGroup;
		/// <summary>
		/// Seconds for the close fade only; the open fade always lasts 0.2 s and starts from alpha
		/// 0.
		/// </summary>
		[SerializeField] private float duration = 0.01f;

		public void PlayOpenPresentation(TweenCallback onComplete = null) 
		{
			ActiveTweenPool.Instance.Kill(transform.GetHashCode());

			var showTween = DOTween.To(()=> canvasGroup.alpha, a => canvasGroup.alpha = a, 1, 0.2f)
				.OnStart(()=>canvasGroup.alpha = 0)
				.OnComplete(onComplete);
			ActiveTweenPool.Instance.Add(transform.GetHashCode(), showTween);
		}

		public void PlayClosePresentation(TweenCallback onComplete)
		{
			ActiveTweenPool.Instance.Kill(transform.GetHashCode());

			var hideTween = DOTween.To(()=> canvasGroup.alpha, a => canvasGroup.alpha = a, 0, duration)
				.OnComplete(onComplete);
			ActiveTweenPool.Instance.Add(transform.GetHashCode(), hideTween);
		}
	}
}
