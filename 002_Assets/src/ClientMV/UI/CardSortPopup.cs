/*
 * Shows a drop-down of sort options at a given position and broadcasts a Sort message when the
 * player picks a different option. Initialize clones a template button for each option and marks
 * the current one. The popup stays transparent until a coroutine makes it visible and opens it
 * once it is displaying.
 */
using System.Collections;
using System.Collections.Generic;
using Melvezo;
using Melvezo.Core;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class CardSortPopup : BasePopup
    {
        [SceneObject("./")] CanvasGroup canvasGroup;
        [SceneObject("./Background")] BackgroundTrigger bgTrigger;
        [SceneObject("./SortMenu")] Transform sortMenu;
        [SceneObject("./Content")] Transform content;
        [SceneObject("./SampleButton")] Button sampleButton;

        public class Sort : Melvezo.MessageBase
        {
            public SortType SortType;
        }

        /// <summary>
        /// The sort type that was current when Initialize ran; inside Initialize's loop it is
        /// shadowed by the loop variable of the same name.
        /// </summary>
        SortType sortType;

        protected override void Awake()
        {
            base.Awake();

            bgTrigger.AddListener(Close);
        }

        public void Initialize(SortType current, List<SortType> list, Vector3 position)
        {
            sortType = current;
            sortMenu.position = position;
            // Kept at zero alpha until IOpen sets it to 1.
            canvasGroup.alpha = 0f;

            foreach (SortType sortType in list)
            {
                Button newOne = Instantiate(sampleButton, content);
                newOne.SetActive(true);
                newOne.GetComponentInChildren<Text>().text = CardListHelper.GetSortText(sortType);
                // Each foreach iteration captures its own sortType, so every button selects its
                // own option.
                newOne.GetComponent<Button>().onClick.AddListener(() => OnSelect(sortType));
                if (sortType == current)
                {
                    newOne.GetComponent<StateSelector.StateSelector_V3>().Set("Selected");

                }
            }
            Melvezo.Chore.Execute(IOpen());
        }

        IEnumerator IOpen()
        {
            // Waits one frame and then until the popup is displaying before showing it and calling
            // Open.
            yield return null;
            yield return WaitFor.OnDisplaying();

            canvasGroup.alpha = 1f;

            Open();
        }

        void OnSelect(SortType type)
        {
            Close();

            // Picking the option that is already current only closes the popup; no sound plays and
            // no message is sent.
            if (sortType == type)
                return;

            Sound.SoundModule.PlayUISound(Sound.UISound.Click, this.gameObject);

            new Sort
            {
                SortType = type,
            }.Dispatch();
        }
    }
}
