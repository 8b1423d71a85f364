/*
 * Plays a one-time disclaimer fade on the first instance created per run, tracked by a static
 * flag, then starts the duel through DuelModule when the tween sequence completes. The object
 * destroys itself 8 seconds after Awake in every case.
 */
using DG.Tweening;
using IxmeZa;
using UnityEngine;

namespace ClientMV.UI
{
    public class DisclaimerSpecialMission : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup canvasGroup;

        /// <summary>
        /// Static, so it persists across instances and scene loads; only the first instance gets
        /// the fade steps.
        /// </summary>
        private static bool isShowed;

        private void Awake()
        {
            var duration = DOTween.Sequence();
            
            canvasGroup.alpha = 0f;

            if (isShowed == false)
            {
                duration.Append(canvasGroup.DOFade(1f, 1f));
                duration.AppendIntervalFix(3f);
                duration.Append(canvasGroup.DOFade(0f, 1f));
                // Prepending puts a 1-second delay before the 1-second fade-in, the interval step
                // and the 1-second fade-out.
                duration.PrependInterval(1f);
                
                duration.Play();
                
                isShowed = true;
            }
            
            // Registered on both paths, so the duel start hangs off this sequence even when no
            // fade steps were added.
            duration.OnComplete(() =>
                {
                    var module = Melvezo.GameSystem.FindModule<DuelModule>();
                    module.StartDuel();
                }
            );
            
            Destroy(gameObject, 8f);
        }
    }
}
