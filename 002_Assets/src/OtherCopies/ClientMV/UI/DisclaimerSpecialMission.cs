/*
 * Fades a canvas group in and out as a one-time disclaimer and starts the duel when the tween
 * sequence completes. The prepended 1-second wait, 1-second fade-in, 3-second hold and 1-second
 * fade-out make a 6-second sequence, and the object is destroyed after 8 seconds.
 */
using ClientMV;
using ClientMV.Data;
using Melvezo;
using ClientMV.Scene.GamePlay;
using ClientMV.Scene.GamePlay.Duel;
using DG.Tweening;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public partial class DisclaimerSpecialMission : MonoBehaviour
    {
        private void Awake()
        {
            var disclaimerSequence = DOTween.Sequence();
            canvasGroup.alpha = 0f;

            if (isShowed == false)
            {
                disclaimerSequence.Append(canvasGroup.DOFade(1, 1.0f));
                disclaimerSequence.AppendIntervalFix(3);
                disclaimerSequence.Append(canvasGroup.DOFade(0, 1.0f));
                disclaimerSequence.PrependInterval(1);
                disclaimerSequence.Play();

                isShowed = true;
            }

            disclaimerSequence.OnComplete(() =>
            {
                GameSystem.FindModule<DuelModule>().StartDuel();
            });

            // 블럭 해제용
            Destroy(gameObject, 8f);
        }
    }
} // end of namespace ClientMV.UI
