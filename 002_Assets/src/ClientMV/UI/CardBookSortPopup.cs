/*
 * Popup that shows one button per SortType value, marks the current sort, and broadcasts
 * SortCardBook when the player picks a different type. The Show handler opens the popup at the
 * caller's button position and records the current type. Clicking any button closes the popup
 * first, so picking the same type only closes it.
 */
using System;
using Melvezo;
using System.Collections.Generic;
using ClientMV.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class CardBookSortPopup : BasePopup
    {
        public class Show : MessageBase
        {
            public SortType SortType;
            public Transform Button;
        }

        public class SortCardBook : MessageBase
        {
            public SortType SortType;
        }
        
        [SceneObject("./Background")] private BackgroundTrigger bgTrigger;
        [SceneObject("./SortMenu")] private Transform sortMenu;
        [SceneObject("./SortMenu")] private StatusSelector sortMenuStatusSelector;
        [SceneObject("./Content")] private Transform content;
        [SceneObject("./SampleButton")] private Button sampleButton;

        private List<StatusSelector> buttonSelectors = new List<StatusSelector>();

        private SortType sortType = SortType.Rarity;

        protected override void Awake()
        {
            base.Awake();

            bgTrigger.AddListener(Close);

            // Buttons are added in enum declaration order. buttonSelectors[i] therefore matches
            // the SortType whose integer value is i only while the enum values run 0, 1, 2 and so
            // on with no gaps. The index lookups below and in OnShowPopup depend on that.
            foreach (SortType sortType in Enum.GetValues(typeof(SortType)))
            {
                Button button = Instantiate(sampleButton, content);
                button.SetActive(true);
                button.GetComponentInChildren<Text>().text = CardListHelper.GetSortText(sortType);
                // The lambda captures the foreach variable, which C# creates fresh for each
                // iteration, so each button reports its own type.
                button.GetComponent<Button>().onClick.AddListener(() =>
                {
                    OnClickButton(sortType);
                });
                buttonSelectors.Add(button.GetComponent<StatusSelector>());
            }

            // These four types still get a button so that indexing by enum value stays aligned,
            // but their buttons are hidden from the menu.
            buttonSelectors[(int)SortType.Season].SetActive(false);
            buttonSelectors[(int)SortType.Level].SetActive(false);
            buttonSelectors[(int)SortType.Star].SetActive(false);
            buttonSelectors[(int)SortType.Upradeable].SetActive(false);

            // The popup stays inactive until a Show message opens it.
            gameObject.SetActive(false);
        }

        [Handler]
        private void OnShowPopup(Show msg)
        {
            Open();
            sortMenuStatusSelector.Set("Show");
            this.sortType = msg.SortType;
            sortMenu.position = msg.Button.position;

            for (int i = 0; i < buttonSelectors.Count; i++)
            {
                buttonSelectors[i].Set(i == (int)sortType ? "Selected" : "UnSelected");
            }
        }

        private void OnClickButton(SortType type)
        {
            Close();
            SoundModule.PlayUISound(UISound.Click, gameObject);
            
            // Picking the type that is already current sends no message, so listeners are not
            // asked to re-sort into the same order.
            if (sortType == type)
                return;
            
            SortCardBook msg = new SortCardBook();
            msg.SortType = type;
            msg.Dispatch();
        }
    }
}
