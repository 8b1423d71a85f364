/*
 * Drives the guild settings form shared by guild creation and option editing, where state decides
 * whether the input field holds the guild name or the notice. Awake builds one emblem toggle per
 * table entry and wires the location button, the join-limit and open-type toggles, and the
 * two-thumb level slider. Their listeners keep selectedEmblem, limitType, openType and the labels
 * current. SetData and ResetOption push values into the controls with muteSound raised, and
 * GetData and GetGuildName read the current selection back.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Sound;
using Melvezo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ClientMV.UI.Guild
{
    public class GuildOptionUI : MVUIPartBehaviour
    {
        public enum State
        {
            Create,
            Option
        }

        /// <summary>
        /// In Create mode the input field is the guild name and GetData leaves Notice empty. In
        /// Option mode the field is the notice, and the name comes from SetData.
        /// </summary>
        [SerializeField] State state;

        // contents
        [SceneObject("./ToggleEmblem")] Toggle emblemToggleSample;
        [SceneObject("./SelectEmblem/ToggleRoot")] Transform emblemRoot;

        [SceneObject("./InputField")] InputField inputField;
        [SceneObject("./Dropdown_Location")] Button locationButton;
        [SceneObject("./Dropdown_Location/Text")] Text locationText;
        [SceneObject("./LoccationPopupRoot")] Transform popupRoot;
        [SceneObject("./SelectJoinLimitType")] Transform limitTypeRoot;
        [SceneObject("./SelectOpenType")] Transform openTypeRoot;
        [SceneObject("./SelectLevelLimited/NumberText")] Text levelLimitText;
        [SceneObject("./SelectLevelLimited/DoubleSlider")] DoubleSlider levelLimitSlider;
        [SceneObject("./SelectLevelLimited/DoubleSlider/CurrentMinLevelText")] Text levelLimitMinText;
        [SceneObject("./SelectLevelLimited/DoubleSlider/CurrentMaxLevelText")] Text levelLimitMaxText;

        /// <summary>
        /// Set by the emblem toggle listeners and by SetData. GetData reads its name, so an emblem
        /// must be chosen before GetData is called.
        /// </summary>
        Sprite selectedEmblem;
        List<UnityEngine.Sprite> emblemList;
        List<Toggle> emblemToggleList;

        /// <summary>
        /// limitType and openType change only inside the toggle listeners, which act only when a
        /// toggle turns on. Setting isOn on a toggle that is already on therefore leaves them as
        /// they were.
        /// </summary>
        string selectedLocation;
        LimitType limitType;
        List<Toggle> limitTypeToggleList;
        OpenType openType;
        List<Toggle> openTypeToggleList;

        // for edit
        string guildName;
        /// <summary>
        /// Set as the first step of InitContents. ResetOption returns early while it is false,
        /// because the toggle lists it indexes do not exist yet.
        /// </summary>
        bool initialize;

        /// <summary>
        /// True while SetData or ResetOption set controls, so the toggle listeners they trigger
        /// skip their sound. The slider listeners do not check it.
        /// </summary>
        bool muteSound;

        protected override void Awake()
        {
            base.Awake();
            InitContents();
        }

        [Handler]
        void OnSelectLocation(GuildMessage.SelectLocation msg)
        {
            this.selectedLocation = msg.SelectedLocation;
            FontManager.CheckDefaultFont(this.locationText).text = msg.SelectedLocation;
        }

        public void SetData(GuildOptionData data, string guildName)
        {
            muteSound = true;
            var emblem = GuildEmblemDataTable.GetEmblem(data.EmblemName);
            // Finds the sprite's position in emblemList, which matches the toggle order. An emblem
            // name that maps to no listed sprite turns on the first toggle instead, although
            // selectedEmblem still takes the looked-up value.
            var idx = emblemList.FindIndex(sprite => sprite == emblem);
            if (idx != -1) emblemToggleList[idx].isOn = true;
            else emblemToggleList[0].isOn = true;
            selectedEmblem = emblem;

            this.guildName = guildName;

            switch (state)
            {
                case State.Create:
                    inputField.text = guildName;
                    break;
                case State.Option:
                    inputField.text = data.Notice;
                    break;
            }

            FontManager.CheckDefaultFont(this.locationText).text = data.Location;
            selectedLocation = data.Location;
            // The enum values serve as list indexes, so LimitType and OpenType values must follow
            // the order of the toggles under their roots. Turning a toggle on runs its listener,
            // which updates limitType or openType.
            limitTypeToggleList[(int)data.LimitType].isOn = true;
            openTypeToggleList[(int)data.OpenType].isOn = true;
            levelLimitSlider.interactable = data.LimitType == LimitType.Level;
            levelLimitSlider.LeftValue = data.MinLimitLevel;
            levelLimitSlider.RightValue = data.MaxLimitLevel;
            muteSound = false;
        }

        /// <summary>
        /// The slider values are truncated to int, so a left value of 4.8 becomes 4.
        /// </summary>
        public GuildOptionData GetData()
        {
            return new GuildOptionData
            {
                EmblemName = selectedEmblem.name,
                Notice = state == State.Option ? this.inputField.text : string.Empty,
                Location = selectedLocation,
                LimitType = limitType,
                OpenType = openType,
                MinLimitLevel = (int)levelLimitSlider.LeftValue,
                MaxLimitLevel = (int)levelLimitSlider.RightValue
            };
        }

        public string GetGuildName()
        {
            return state == State.Create ? inputField.text : this.guildName;
        }

        public void ResetOption()
        {
            if (!initialize) return;

            muteSound = true;
            this.inputField.text = null;
            emblemToggleList[0].isOn = true;

            // The first location from the query becomes the default. If the query fails, the
            // previous location and label remain.
            var query = new GuildMessage.GetLocationList();
            if (query.Query())
            {
                selectedLocation = query.LocationDataList[0].name;
                FontManager.CheckDefaultFont(this.locationText).text = query.LocationDataList[0].name;
            }

            limitTypeToggleList[0].isOn = true;
            openTypeToggleList[0].isOn = true;
            // At this point limitType normally reflects the first toggle, so the slider is usable
            // only when that toggle stands for LimitType.Level.
            levelLimitSlider.interactable = limitType == LimitType.Level;
            levelLimitSlider.LeftValue = 1;
            levelLimitSlider.RightValue = 20;
            muteSound = false;
        }

        /// <summary>
        /// Runs once from Awake. It marks the form as initialized and then builds each control
        /// group, after which SetData and ResetOption can index the toggle lists.
        /// </summary>
        void InitContents()
        {
            this.initialize = true;
            this.InitEmblemButton();
            this.InitLocationButton();
            this.InitJoinLimitTypeToggle();
            this.InitLevelLimitSlider();
            this.InitOpenTypeToggle();
        }

        /// <summary>
        /// One toggle is cloned from the sample for each emblem, in emblemList order, under
        /// emblemRoot. The listener maps a toggle back to its sprite by sibling index, which holds
        /// only while emblemRoot has no other children ahead of the clones. For example, the third
        /// clone has index 2 and selects emblemList[2].
        /// </summary>
        void InitEmblemButton()
        {
            emblemList = GuildEmblemDataTable.GuildEmblemList();
            emblemToggleList = new List<Toggle>();

            foreach (var sprite in emblemList)
            {
                var toggleInstance = UnityEngine.Object.Instantiate(this.emblemToggleSample, this.emblemRoot);
                toggleInstance.SetActive(true);
                toggleInstance.transform.FindChildByName<Image>("Icon").sprite = sprite;
                toggleInstance.onValueChanged.AddListener(isOn =>
                {
                    if (isOn)
                    {
                        selectedEmblem = emblemList[toggleInstance.transform.GetSiblingIndex()];
                        if (!muteSound)
                        {
                            SoundModule.PlayToggleSound(true);
                        }
                    }
                });

                emblemToggleList.Add(toggleInstance);
            }

            this.emblemToggleList[0].interactable = true;
        }

        void InitLocationButton()
        {
            // The label's starting text serves as the initial location until ResetOption, SetData
            // or a SelectLocation message replaces it.
            this.selectedLocation = this.locationText.text;
            this.locationButton.onClick.AddListener(() =>
            {
                var popupMessage = new SelectLocationPopup.Show();
                popupMessage.SelectedLocation = this.selectedLocation;
                popupMessage.PopupRoot = this.popupRoot;
                popupMessage.Dispatch();
            });
            this.locationButton.onClick.AddListener(() => { SoundModule.PlayUISound(UISound.Click, this.locationButton.gameObject); });
        }

        void InitJoinLimitTypeToggle()
        {
            // Toggles are collected in hierarchy order, and each one's sibling index is cast
            // straight to LimitType, so the child order under limitTypeRoot defines the enum
            // mapping. The open-type toggles below follow the same rule.
            this.limitTypeToggleList = new List<Toggle>(limitTypeRoot.GetComponentsInChildren<Toggle>());
            foreach (var toggle in this.limitTypeToggleList)
            {
                toggle.onValueChanged.AddListener(isOn =>
                {
                    if (isOn)
                    {
                        limitType = (LimitType)toggle.transform.GetSiblingIndex();
                        this.levelLimitSlider.interactable = limitType == LimitType.Level;
                        // When Level is chosen, the range label is rewritten from the slider,
                        // giving "5~30" for thumbs at 5 and 30.
                        if (limitType == LimitType.Level) this.levelLimitText.CheckDefaultFont().text = $"{levelLimitSlider.LeftValue}~{levelLimitSlider.RightValue}";
                        if (!muteSound)
                        {
                            SoundModule.PlayToggleSound(true);
                        }
                    }
                });
            }

            this.levelLimitSlider.interactable = limitTypeToggleList[1].isOn;
        }

        void InitOpenTypeToggle()
        {
            this.openTypeToggleList = new List<Toggle>(openTypeRoot.GetComponentsInChildren<Toggle>());
            foreach (var toggle in this.openTypeToggleList)
            {
                toggle.onValueChanged.AddListener(isOn =>
                {
                    if (isOn)
                    {
                        openType = (OpenType)toggle.transform.GetSiblingIndex();
                        if (!muteSound)
                        {
                            SoundModule.PlayToggleSound(true);
                        }
                    }
                });
            }
        }

        void InitLevelLimitSlider()
        {
            this.levelLimitText.CheckDefaultFont().text = $"{levelLimitSlider.LeftValue}~{levelLimitSlider.RightValue}";
            this.levelLimitSlider.leftSlider.onValueChanged.AddListener(value =>
            {
                // When the two thumbs are 3 or fewer levels apart, both thumb labels are hidden:
                // at 10 and 13 they hide, and at 10 and 14 they show again. The right thumb's
                // listener repeats the same check.
                if (Mathf.Abs(this.levelLimitSlider.LeftValue - this.levelLimitSlider.RightValue) <= 3.0f)
                {
                    this.levelLimitMinText.SetActive(false);
                    this.levelLimitMaxText.SetActive(false);
                }
                else
                {
                    this.levelLimitMinText.SetActive(true);
                    this.levelLimitMaxText.SetActive(true);
                }
                this.levelLimitText.CheckDefaultFont().text = $"{levelLimitSlider.LeftValue}~{levelLimitSlider.RightValue}";
                this.levelLimitMinText.CheckDefaultFont().text = value.ToString();
                // The drag sound ignores muteSound, so it plays on every change this listener
                // receives.
                SoundModule.PlayUISound(UISound.Drag, null);
            });
            this.levelLimitSlider.rightSlider.onValueChanged.AddListener(value =>
            {
                if (Mathf.Abs(this.levelLimitSlider.LeftValue - this.levelLimitSlider.RightValue) <= 3.0f)
                {
                    this.levelLimitMinText.SetActive(false);
                    this.levelLimitMaxText.SetActive(false);
                }
                else
                {
                    this.levelLimitMinText.SetActive(true);
                    this.levelLimitMaxText.SetActive(true);
                }
                this.levelLimitText.CheckDefaultFont().text = $"{levelLimitSlider.LeftValue}~{levelLimitSlider.RightValue}";
                this.levelLimitMaxText.CheckDefaultFont().text = value.ToString();
                SoundModule.PlayUISound(UISound.Drag, null);
            });
        }
    }
}
