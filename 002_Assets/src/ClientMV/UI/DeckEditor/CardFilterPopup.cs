/*
 * Popup that edits a FilterData through the filter groups found under its content object.
 * Initialize hides the popup, stores the incoming data and starts two coroutines. The first waits
 * a frame and pushes each field into the matching group, or resets all groups when no data was
 * given. It then waits again, hides groups not reported as used, and only then shows and opens the
 * popup. The second runs every frame and enables the reset button only while some group is
 * narrowed or search text is present. Apply reads each group's mask back into a new FilterData,
 * dispatches it as an ApplyFilter message and closes.
 */
using System.Collections;
using System.Collections.Generic;
using ClientMV.DeckEditor;
using ClientMV.Localization;
using ClientMV.Protocol;
using ClientMV.Sound;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.DeckEditor
{
    public class CardFilterPopup : BasePopup
    {
        /// <summary>
        /// Message carrying the filter chosen when the apply button is pressed.
        /// </summary>
        public class ApplyFilter : MessageBase
        {
            public FilterData FilterData;
        }

        [SceneObject("./")]
        CanvasGroup canvasGroup;
        
        [SceneObject("./Background")]
        BackgroundTrigger bgTrigger;

        [SceneObject("./ContentsGroup")]
        GameObject contentGroup;

        [SceneObject("./CardSearchInputField")]
        InputField inputField;

        [SceneObject("./InitializetButton")]
        Button InitializetButton;
        
        [SceneObject("./ApplyButton")]
        Button applyButton;
        
        /// <summary>
        /// Collected once in Awake, including inactive children. Each group's FilterType selects
        /// the FilterData field it reads and writes.
        /// </summary>
        List<CardFilterGroup> filterGroupList;
        FilterData filterData;

        protected override void Awake()
        {
            base.Awake();

            // Clicking the background closes the popup without applying.
            this.bgTrigger.AddListener(() =>
            {
                this.Close();
                Sound.SoundModule.PlayUISound(Sound.UISound.Cancel);
            });

            this.InitializetButton.onClick.AddListener(this.InitializeFilterSetting);
            this.InitializetButton.onClick.AddListener(() =>
            {
                Sound.SoundModule.PlayUISound(Sound.UISound.Click, this.InitializetButton.gameObject);
            });
            this.applyButton.onClick.AddListener(this.ApplyFilterSetting);

            this.filterGroupList = new List<CardFilterGroup>(this.contentGroup.GetComponentsInChildren<CardFilterGroup>(true));
        }
        
        public void Initialize(FilterData filterData)
        {
            // Kept invisible until InitializeCoroutine has pushed the values into the groups and
            // opened the popup.
            this.canvasGroup.alpha = 0;
            this.filterData = filterData;
            
            this.StartCoroutine(this.InitializeCoroutine());
            this.StartCoroutine(this.InitializeCheck());
        }

        void InitializeFilterSetting()
        {
            foreach (CardFilterGroup cardFilterGroup in this.filterGroupList)
            {
                // Sound is muted around each reset so the bulk toggle changes are silent.
                cardFilterGroup.MuteSound = true;
                cardFilterGroup.Initialize();
                cardFilterGroup.MuteSound = false;
            }

            this.inputField.text = string.Empty;
        }

        void ApplyFilterSetting()
        {
            // UseFilter is taken from the reset button's interactable state, which InitializeCheck
            // keeps current. A fully open filter with no typed name is therefore sent with
            // UseFilter false.
            FilterData filterData = new FilterData()
            {
                UseFilter = this.InitializetButton.interactable,
                CardName = this.inputField.text
            };
            
            foreach (CardFilterGroup cardFilterGroup in this.filterGroupList)
            {
                // A category with no matching group keeps its default of zero. If two groups share
                // a FilterType, the later one in the list wins.
                switch (cardFilterGroup.FilterType)
                {
                    case FilterType.Cost : filterData.Cost = cardFilterGroup.GetFilter(); break;
                    case FilterType.Rarity : filterData.Rarity = cardFilterGroup.GetFilter(); break;
                    case FilterType.Level : filterData.Level = cardFilterGroup.GetFilter(); break;
                    case FilterType.CardType : filterData.CardType = cardFilterGroup.GetFilter(); break;
                    case FilterType.Ability : filterData.Ability = cardFilterGroup.GetFilter(); break;
                    case FilterType.Season : filterData.Season = cardFilterGroup.GetFilter(); break;
                }
            }
            
            new ApplyFilter()
            {
                FilterData = filterData
            }.Dispatch();
            
            this.Close();
            Sound.SoundModule.PlayUISound(Sound.UISound.Confirm);
        }

        IEnumerator InitializeCoroutine()
        {
            yield return null;
            
            if (this.filterData != null)
            {
                foreach (CardFilterGroup cardFilterGroup in this.filterGroupList)
                {
                    // Muted so that applying stored masks plays no toggle or drag sounds.
                    cardFilterGroup.MuteSound = true;
                    
                    switch (cardFilterGroup.FilterType)
                    {
                        case FilterType.Cost : cardFilterGroup.SetFilter(filterData.Cost); break;
                        case FilterType.Rarity : cardFilterGroup.SetFilter(filterData.Rarity); break;
                        case FilterType.Level : cardFilterGroup.SetFilter(filterData.Level); break;
                        case FilterType.CardType : cardFilterGroup.SetFilter(filterData.CardType); break;
                        case FilterType.Ability : cardFilterGroup.SetFilter(filterData.Ability); break;
                        case FilterType.Season : cardFilterGroup.SetFilter(filterData.Season); break;
                    }
                    
                    cardFilterGroup.MuteSound = false;
                }
                this.inputField.text = this.filterData.CardName;
            }
            else
            {
                // Without stored data, every group is reset to all on and the search text is
                // cleared.
                this.InitializeFilterSetting();
            }
            
            yield return null;

            DeckEditorSceneModule.GetUsedFilterList usedFilterListQuery = new DeckEditorSceneModule.GetUsedFilterList();
            // If the query fails, every group keeps its current active state.
            if (usedFilterListQuery.Query() == true)
            {
                for (int i = 0; i < this.filterGroupList.Count; i++)
                {
                    // A group stays active only if its FilterType appears in the used list.
                    this.filterGroupList[i].SetActive(usedFilterListQuery.UsedFilterList.Exists(filterType => filterType == this.filterGroupList[i].FilterType));
                }
            }
            
            // The popup is revealed and opened only after values and visibility are settled.
            this.canvasGroup.alpha = 1;
            this.Open();
        }
        
        IEnumerator InitializeCheck()
        {
            // Loops for as long as the coroutine runs; it has no exit condition of its own.
            while (true)
            {
                bool isAllOn = true;
                foreach (CardFilterGroup filterGroup in this.filterGroupList)
                {
                    if (filterGroup.IsAllOn == false)
                    {
                        isAllOn = false;
                        break;
                    }
                }

                // Any typed name counts as narrowing the filter, even if every group is all on.
                if (string.IsNullOrEmpty(this.inputField.text) == false)
                {
                    isAllOn = false;
                }

                this.InitializetButton.interactable = !isAllOn;

                yield return null;
            }
        }
    }
}
