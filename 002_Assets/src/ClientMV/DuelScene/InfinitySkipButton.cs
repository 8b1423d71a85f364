/*
 * Slides a skip button along the X axis when its clickability changes and turns it off once
 * pressed. The Interactable setter starts a 0.2-second local-X tween, to 60 when enabling and 200
 * when disabling. The button's own interactable flag is updated only when that tween completes. A
 * click plays the confirm sound, hides the button and dispatches the OpenAutoInstantPopup message.
 */
using ClientMV.Presentation;
using ClientMV.Sound;
using ClientMV.UI;
using ClientMV.UI.Modal;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    public class InfinitySkipButton : MonoBehaviour
    {
        private Button button;
        
        public bool Interactable
        {
            set
            {
                // Setting the value the button already has does nothing, so no tween is started.
                if (button.interactable == value)
                    return;
                float xPos = value ? 60 : 200;

                var tweener = transform.DOLocalMoveX(xPos, 0.2f);
                // Until the tween finishes, the getter still returns the old value.
                tweener.onComplete = () => button.interactable = value;
                Holder.Add(tweener);
            }
            get
            {
                return button.interactable;
            }
        }

        private void Awake()
        {
            // Uses the first Button found on this object or its children.
            button = transform.GetComponentInChildren<Button>();

            button.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Confirm,button);
                Interactable = false;
                new ModalModule.OpenAutoInstantPopup().Dispatch();
                
            });
        }

    }

}
