/*
 * Popup listing guild locations as buttons, opened by a Show message. The first Show that succeeds
 * queries the location list and builds the buttons, and later Shows reuse them and only re-mark
 * which one is selected. A click sends SelectLocation only when the choice differs from the
 * current one, then closes the popup.
 */
using ClientMV.UI.StateSelector;
using Melvezo;
using ClientMV.Sound;
using ClientMV.Localization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Guild
{
    public class SelectLocationPopup : BasePopup
    {
        [SceneObject("./Background")] private BackgroundTrigger bgTrigger;
        [SceneObject("./Content")] private Transform content;
        [SceneObject("./Button")] private GameObject buttonSample;
        
        private List<StatusSelector> selectorList;
        private List<GuildLocationData> locationDataList;
        /// <summary>
        /// Set only after a successful build, so a failed query is tried again on the next Show.
        /// </summary>
        private bool init;
        private string location;

        /// <summary>
        /// A background click closes the popup with the cancel sound, and the popup starts hidden.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            
            bgTrigger.AddListener(() =>
            {
                Close();
                SoundModule.PlayUISound(UISound.Cancel, bgTrigger.gameObject);
            });

            gameObject.SetActive(false);
        }
        
        [Handler]
        private void OnHandler(Show msg)
        {
            Open();
            Initialize();
            // Moves the content to the world position of the caller's PopupRoot.
            content.position = msg.PopupRoot.position;

            location = msg.SelectedLocation;

            // After a failed query the selector list is empty, so this loop does nothing.
            for (int i = 0; i < selectorList.Count; ++i)
            {
                selectorList[i].Set(location == locationDataList[i].name ? "Selected" : "UnSelected");
            }
        }

        private void Initialize()
        {
            if(init)
            {
                return;
            }
            
            GuildMessage.GetLocationList msg = new GuildMessage.GetLocationList();
            if (msg.Query())
            {
                locationDataList = msg.LocationDataList;
            }
            else
            {
                selectorList = new List<StatusSelector>();
                return;
            }

            selectorList = new List<StatusSelector>();

            for (int i = 0; i < locationDataList.Count; ++i)
            {
                // The first location reuses the sample button itself, and each later one is a
                // clone placed under content.
                GameObject button = i == 0 ? buttonSample : Instantiate(buttonSample, content);
                button.GetComponentInChildren<Text>().CheckDefaultFont().text = locationDataList[i].name;
                button.GetComponent<Button>().onClick.AddListener(OnClick);
                selectorList.Add(button.GetComponent<StatusSelector>());

                void OnClick()
                {
                    // Maps the clicked button back to its location by sibling index, so the
                    // buttons' order under their parent must match locationDataList.
                    string select = locationDataList[button.transform.GetSiblingIndex()].name;
                    if(select != location)
                    {
                        GuildMessage.SelectLocation msgSelect = new GuildMessage.SelectLocation();
                        msgSelect.SelectedLocation = select;
                        msgSelect.Dispatch();
                    }

                    Close();
                    SoundModule.PlayUISound(UISound.Click, button.gameObject);
                }
            }
            
            // Gives the final button the "Last" state.
            selectorList[selectorList.Count - 1].Set("Last");

            init = true;
        }

        /// <summary>
        /// Carries the current location, so it can be marked and compared, and the anchor where the
        /// popup appears.
        /// </summary>
        public class Show : MessageBase
        {
            public string SelectedLocation;
            public Transform PopupRoot;
        }
    }
}
