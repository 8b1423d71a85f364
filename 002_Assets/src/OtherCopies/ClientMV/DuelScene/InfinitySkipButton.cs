/*
 * Slides a child button sideways to show or hide it; clicking plays a confirm sound, hides it
 * through Interactable and dispatches OpenAutoInstantPopup.
 */
using ClientMV.Presentation;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    public partial class InfinitySkipButton : MonoBehaviour
    {
        //
        // Properties
        // 

        public bool Interactable
        {
            get => button.interactable;
            set
            {
                if (button.interactable == value) return;
                // Showing moves to a twentieth of screen width (48 on a 960-wide screen), hiding
                // to half (480); interactable flips only when the 0.3-second tween completes.
                float x = value ? (Screen.width / 20f) : (Screen.width / 2f); 
                var tweener = transform.DOLocalMoveX(x, 0.3f);
                tweener.onComplete = () => button.interactable = value;
                Holder.Add(tweener);
            }
               
        }

        //
        // Methods
        // 

        private void Awake()
        {
            button = transform.GetComponentInChildren<Button>();
            button.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Confirm, button);
                Interactable = false;
                new ModalModule.OpenAutoInstantPopup().Dispatch();
            });
        }
    }
}
