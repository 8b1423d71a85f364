/*
 * Shows a sort-choice menu for either the card binder or the collection list, and turns the user's
 * choice into a sort message for that list. A Show message opens it, records the current sort and
 * its target, places the menu at the caller's transform and marks the matching option. Each option
 * button then closes the popup and, if the choice differs from the current sort, dispatches
 * SortBinder or SortCollections. The click handlers read the sort type and target that Show
 * stores, so Show must run before any option is clicked.
 */
using ClientMV.DeckEditor;
using ClientMV.Sound;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.DeckEditor
{
    public class CardSortPopup : BasePopup
    {
        /// <summary>
        /// Chooses which list a chosen sort is sent to: Binder yields SortBinder and Collections
        /// yields SortCollections.
        /// </summary>
        public enum Target
        {
            Binder,
            Collections
        }

        public class Show : MessageBase
        {
            public SortType SortType;
            public Target Target;
            public Transform Button;
        }

        public class SortBinder : MessageBase
        {
            public SortType SortType;
        }

        public class SortCollections : MessageBase
        {
            public SortType SortType;
        }

        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;

        [SceneObject("./SortMenu")]
        private Transform sortMenu;

        [SceneObject("./SortMenu")]
        private StatusSelector sortMenuStatusSelector;

        [SceneObject("./Content")]
        private GameObject content;

        [SceneObject("./NameButton")]
        private Button nameButton;

        [SceneObject("./LevelButton")]
        private Button levelButton;

        [SceneObject("./RarityButton")]
        private Button rarityButton;

        [SceneObject("./GradeButton")]
        private Button gradeButton;

        [SceneObject("./CostButton")]
        private Button costButton;

        [SceneObject("./AttakButton")]
        private Button atkButton;

        [SceneObject("./HPButton")]
        private Button hpButton;

        [SceneObject("./DateButton")]
        private Button getOrderButton;

        [SceneObject("./UpgradeableButton")]
        private Button upgradeableButton;

        /// <summary>
        /// Every StatusSelector under Content, inactive ones included, in hierarchy order; Show
        /// treats index i as the option for the SortType whose integer value is i.
        /// </summary>
        private StatusSelector[] buttonSelectors;

        private SortType sortType = SortType.None;
        private Target target;

        /// <summary>
        /// Each option button is bound once to its SortType and a background tap closes the popup.
        /// The object is then switched off, so it stays hidden until a Show message arrives.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            bgTrigger.AddListener(Close);

            buttonSelectors = content.GetComponentsInChildren<StatusSelector>(true);

            nameButton.onClick.AddListener(() => { OnClickButton(SortType.Name); });
            levelButton.onClick.AddListener(() => { OnClickButton(SortType.Level); });
            rarityButton.onClick.AddListener(() => { OnClickButton(SortType.Rarity); });
            gradeButton.onClick.AddListener(() => { OnClickButton(SortType.Star); });
            costButton.onClick.AddListener(() => { OnClickButton(SortType.Cost); });
            atkButton.onClick.AddListener(() => { OnClickButton(SortType.Atk); });
            hpButton.onClick.AddListener(() => { OnClickButton(SortType.Hp); });
            getOrderButton.onClick.AddListener(() => { OnClickButton(SortType.GetTime); });
            upgradeableButton.onClick.AddListener(() => { OnClickButton(SortType.Upradeable); });

            gameObject.SetActive(false);
        }

        [Handler]
        private void OnShowPopup(Show msg)
        {
            Open();
            sortMenuStatusSelector.SetStatus("Show");

            this.sortType = msg.SortType;
            this.target = msg.Target;
            sortMenu.position = msg.Button.position;

            // Only the selector whose index equals the integer value of the current sort gets
            // Selected; a sort value outside the array's range leaves every option UnSelected.
            for (int i = 0; i < buttonSelectors.Length; ++i)
            {
                buttonSelectors[i].SetStatus(i == (int) this.sortType ? "Selected" : "UnSelected");
            }

            // These three options are re-enabled on every show because the target-specific cases
            // below may have hidden them during an earlier show.
            buttonSelectors[5].SetActive(true);
            buttonSelectors[6].SetActive(true);
            buttonSelectors[8].SetActive(true);

            switch (this.target)
            {
                case Target.Binder:
                    FilterData filterData = null;
                    var filterDataMsg = new DeckEditorMessage.GetFilterData();
                    // If the query fails or returns no filter data, the options stay visible.
                    if (filterDataMsg.Query())
                    {
                        filterData = filterDataMsg.FilterData;
                    }

                    if (filterData != null)
                    {
                        // Bitwise test of the filter's card-type flags: if neither the Monster bit
                        // nor the UserItem bit is set, the options at indices 5 and 6 are hidden.
                        bool isMonsterOrItemType = (filterData.CardType & CardBitType.Monster) > 0 ||
                                                   (filterData.CardType & CardBitType.UserItem) > 0;
                        if (!isMonsterOrItemType)
                        {
                            buttonSelectors[5].SetActive(false);
                            buttonSelectors[6].SetActive(false);
                        }
                    }

                    break;
                case Target.Collections:
                    buttonSelectors[8].SetActive(false);
                    break;
                default:
                    break;
            }
        }

        private void OnClickButton(SortType type)
        {
            Close();
            SoundModule.PlayUISound(UISound.Click, this.gameObject);

            // Picking the current sort only closes the popup and plays the click; no sort message
            // is sent.
            if (this.sortType == type)
            {
                return;
            }

            switch (this.target)
            {
                case Target.Binder:
                    new SortBinder {SortType = type}.Dispatch();
                    break;

                case Target.Collections:
                    new SortCollections {SortType = type}.Dispatch();
                    break;

                default:
                    break;
            }
        }
    }
}
