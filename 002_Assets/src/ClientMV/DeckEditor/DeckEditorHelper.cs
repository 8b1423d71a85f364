/*
 * Supplies the default deck editor's settings and data: which filters and item buttons appear, the
 * binder built from the player's owned cards, and the leaders the user owns. It also saves and
 * loads the filter and sort choices in PlayerPrefs. Subclasses change DeckType and reassign the
 * filter list and button flags in their constructors, and some replace how the binder and leader
 * lists are built. Every PlayerPrefs key starts with the DeckType name, so each mode keeps its own
 * saved filter and sort.
 */
using ClientMV.Data;
namespace ClientMV.DeckEditor
{
    using Melvezo;
    using SELRINOR.Network;
    using Newtonsoft.Json;
    using static ClientMV.Data.DB;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using ReddotIndicator;
    using EvtaRel.Data;
    using UI;

    public class DeckEditorHelper : IDeckEditorHelper
    {
        public virtual DeckType DeckType
        {
            get { return DeckType.Default; }
        }

        public virtual List<FilterType> UsedFilterList { get; protected set; }

        public bool ViewUpgradeButton { get; protected set; }
        public bool ViewDecomposeButton { get; protected set; }
        public bool VIewGetInfoButton { get; protected set; }

        /// <summary>
        /// Subclass constructors run after this one and overwrite these values.
        /// </summary>
        public DeckEditorHelper()
        {
            UsedFilterList = new List<FilterType>(new FilterType[]
                {
                    FilterType.Cost,
                    FilterType.Rarity,
                    FilterType.Level,
                    FilterType.CardType,
                    FilterType.Ability,
                    FilterType.Season,
                });

            ViewUpgradeButton = true;
            ViewDecomposeButton = true;
            VIewGetInfoButton = true;
        }

        public virtual List<CardElement> GetBinderList()
        {
            var module = Melvezo.GameSystem.FindModule<CardModule>();
            var reddotIndicatorModule = Melvezo.GameSystem.FindModule<ReddotIndicatorModule>();

            var result = new List<CardElement>();
            // Index counts every card added, so each element's Index equals its position in the
            // returned list.
            int index = 0;

            foreach (var serverCard in module.GetAllCards())
            {
                string cardName = serverCard.cardName.RawValue;
                bool isNewCard = reddotIndicatorModule.GetCardIndicatorStatus(cardName);
                var cardData = CardDataRepository.GetCardData(cardName);
                int requiredGold = CardLevelUpRepository.GetRequiredGold(cardData.rarity, serverCard.level);
                // The red-dot indicator shows for a new card, or when the enhance status is set
                // for this card and the gold needed for its next level.
                bool hasIndicator = isNewCard || reddotIndicatorModule.GetCardEnhanceIndicatorStatus(serverCard.cardName.RawValue, requiredGold);

                result.Add(new CardElement(serverCard, index, isNewCard, hasIndicator));
                ++index;
            }

            return result;
        }

        public virtual List<LeaderData> GetLeaderList()
        {
            var serverDataModule = Melvezo.GameSystem.FindModule<ServerDataModule>();

            // Maps each owned leader row to its LeaderData by name.
            return serverDataModule.User.Leader.ReadAll().Select(row => LeaderDataRepository.Find(row.leaderName.RawValue)).ToList();
        }

        public virtual void SaveFilterData(FilterData filterData)
        {
            // For this class the key is "Default_FilterData"; subclasses get their own prefix
            // through the overridden DeckType.
            string key = DeckType.ToString() + "_FilterData";

            string json = SerializeAllFields.ConvertToJson(filterData, true);
            PlayerPrefs.SetString(key, json);
            PlayerPrefs.Save();
        }

        public virtual FilterData LoadFilterData()
        {
            string key = DeckType.ToString() + "_FilterData";
            if (PlayerPrefs.HasKey(key))
            {
                string json = PlayerPrefs.GetString(key);
                // Returns null when nothing was saved for this deck type, so callers must handle a
                // missing filter.
                return JsonConvert.DeserializeObject<FilterData>(json);
            }

            return null;
        }

        public void SaveSortData(SortType sortType)
        {
            string key = DeckType.ToString() + "_SortType";

            PlayerPrefs.SetInt(key, (int)sortType);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Not virtual, but still separate per mode because the key is built from the overridden
        /// DeckType.
        /// </summary>
        public SortType LoadSortData()
        {
            string key = DeckType.ToString() + "_SortType";

            // Falls back to sorting by rarity when no value was saved.
            return (SortType)PlayerPrefs.GetInt(key, (int)SortType.Rarity);
        }
    }
}
