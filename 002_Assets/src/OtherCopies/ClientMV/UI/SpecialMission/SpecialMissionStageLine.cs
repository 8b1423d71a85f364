/*
 * Draws the horizontal connector between stage icons as a pair of child objects, on and off. It
 * starts in the off state, and SetToggle switches between the two. ReadyToAddStage makes the on
 * line's Image transparent, and the tween from AddLine fades it in over one second and then hides
 * the off line.
 */
using IxmeZa.Localization;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using DG.Tweening;

using Melvezo;

namespace ClientMV.UI.SpecialMission
{
    partial class SpecialMissionStageLine : MonoBehaviour
    {
        private void Awake()
        {
            lineHorizontal_On = transform.FindChildByName("LineHorizontal_On");
            lineHorizontal_Off = transform.FindChildByName("LineHorizontal_Off");

            lineHorizontal_On.SetActive(false);
            // Starts with the off line showing, whatever the scene had saved.
            lineHorizontal_Off.SetActive(true);
        }

        public void SetToggle(bool value)
        {
            lineHorizontal_On.SetActive(value);
            lineHorizontal_Off.SetActive(!value);
        }

        public void ReadyToAddStage()
        {
            lineHorizontal_Off.SetActive(true);
            // The alpha is set to 0 so that AddLine fades in from fully transparent, while the off
            // line stays visible underneath until the fade ends.
            gameObject.FindChildByName<Image>("LineHorizontal_On").color = new Color(1, 1, 1, 0);
        }

        public Tween AddLine()
        {
            var seq = DOTween.Sequence();
            // One-second linear fade to full alpha; the caller gets the sequence and can chain it
            // with the icon's crossfade.
            seq.Join(gameObject.FindChildByName<Image>("LineHorizontal_On").DOFade(1, 1).SetEase(Ease.Linear));

            seq.OnComplete(() => {
                lineHorizontal_Off.SetActive(false);
            });

            return seq;
        }
    }
}
