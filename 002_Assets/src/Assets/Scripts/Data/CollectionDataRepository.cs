/*
 * Builds the card collection catalog from an encoded data sheet and tracks which cards the player
 * has found. The constructor deserializes the sheet once and passes it to four initializers, one
 * per collection type. Each initializer filters rows by their "Type" column and adds a
 * CollectionData, keyed by the row's "Name", to one shared dictionary. The found-card set is
 * seeded from PlayerPrefs while team collections load. It then grows through the SetFindCard
 * overloads, which write each new card back to PlayerPrefs so the set survives restarts.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using IxmeZa;
using UnityEngine;
using Melvezo;
using System.Linq;
using ClientMV.Data;

namespace Assets.Scripts.Data
{
    public class CollectionDataRepository
    {
        /// <summary>
        /// Holds collections of every type under their sheet "Name". All four initializers use Add,
        /// so a name repeated anywhere in the sheet throws ArgumentException during construction.
        /// </summary>
        public Dictionary<string, CollectionData> CollectionDictionary { get; private set; }

        /// <summary>
        /// Names of cards the player has found. A name is added here together with its PlayerPrefs
        /// flag, so the two stay in step.
        /// </summary>
        public HashSet<string> FindedCardSet { get; private set; }

        private readonly string dataPath = "Data/CollectionData";
        /// <summary>
        /// Builds the PlayerPrefs key for each card: card "X" becomes "FindCard_X". A stored
        /// nonzero int means the card was found.
        /// </summary>
        private readonly string findCardFormat = "FindCard_{0}";

        public CollectionDataRepository()
        {
            CollectionDictionary = new Dictionary<string, CollectionData>();
            FindedCardSet = new HashSet<string>();

            string jsonTxt = BundleResources.LoadEncodedText(dataPath);
            JsonSheet<string, Dictionary<string, string>> data = JsonSheet<string, Dictionary<string, string>>.Deserialize(jsonTxt);
            InitializeTeamCollection(data);
            InitializeSeasonCollection(data);
            InitializeSpecialCollection(data);
            InitializeSpecialStarCollection(data);
        }

        private void InitializeTeamCollection(JsonSheet<string, Dictionary<string, string>> data)
        {
            // Rows are matched by comparing the "Type" text with the enum name. A row whose Type
            // is spelled differently matches no initializer and is skipped.
            var typeList = data.Values.Where(x => x["Type"] == ClientMV.Protocol.CollectionType.TeamCard.ToString()).ToList();

            foreach (var dic in typeList)
            {
                var collectionName = dic["Name"];
                var collectionData = new CollectionData();
                collectionData.Name = collectionName;
                collectionData.Type = (ClientMV.Protocol.CollectionType)System.Enum.Parse(typeof(ClientMV.Protocol.CollectionType), dic["Type"]);
                collectionData.DisplayNameKey = dic["DisplayNameKey"];
                collectionData.DisplayName = dic["DisplayName"];
                collectionData.TeamDescriptionKey = dic["TeamDescriptionKey"];
                collectionData.TeamDescription = dic["TeamDescription"];
                // The card column is a slash-separated list: "A/B" gives ["A","B"], and an empty
                // cell gives one empty-string entry.
                collectionData.CardNameList = dic["CardNameList"].Split('/').ToList();
                collectionData.CompleteProductImage = dic["CompleteProductImage"];

                foreach (string cardName in collectionData.CardNameList)
                {
                    CardName cardNameEnum = EvtaRel.EnumImpl<CardName>.FromRawValue(cardName);
                    // Only cards named in team collections are checked in PlayerPrefs here. A
                    // missing key reads as 0 and leaves the card unfound.
                    int findCard = PlayerPrefs.GetInt(string.Format(findCardFormat, cardName), 0);
                    if (findCard != 0 && !FindedCardSet.Contains(cardName))
                        FindedCardSet.Add(cardName);
                }

                // MaxCount and RepeatRewardCount are parsed with int.Parse, so non-numeric text
                // throws FormatException. Both reward keys come from the name: collection "T1"
                // gets "T1_Complete" and "T1_Repeat".
                collectionData.Rewards = new ClientMV.Protocol.ProgressRewardData(
                    int.Parse(dic["MaxCount"]),
                    collectionData.Name + "_Complete",
                    int.Parse(dic["RepeatRewardCount"]),
                    collectionData.Name + "_Repeat");

                CollectionDictionary.Add(collectionName, collectionData);
            }
        }

        private void InitializeSeasonCollection(JsonSheet<string, Dictionary<string, string>> data)
        {
            // Season collections take their cards from card data, not from the sheet. Only cards
            // that are Completed and not booster-banned qualify, and this list is built once and
            // shared by every season row.
            var completedCardList = ClientMV.Data.DB.CardDataRepository.GetAllCard().Where(x => x.progress == EvtaRel.Data.Progress.Completed && x.boosterBan == false).ToList();
            var typeList = data.Values.Where(x => x["Type"] == ClientMV.Protocol.CollectionType.SeasonCard.ToString()).ToList();

            foreach (var dic in typeList)
            {
                var seasonName = dic["Name"];
                var collectionData = new CollectionData();
                collectionData.Name = seasonName;
                collectionData.Type = (ClientMV.Protocol.CollectionType)System.Enum.Parse(typeof(ClientMV.Protocol.CollectionType), dic["Type"]);
                collectionData.DisplayNameKey = dic["DisplayNameKey"];
                collectionData.DisplayName = dic["DisplayName"];
                // A card belongs to a season when its season field equals the row's Name exactly.
                // A season with no matching card gets an empty list.
                collectionData.CardNameList = completedCardList.Where(x => x.season == seasonName).Select(x => x.name).ToList();
                collectionData.CompleteProductImage = dic["CompleteProductImage"];

                collectionData.Rewards = new ClientMV.Protocol.ProgressRewardData(
                    int.Parse(dic["MaxCount"]),
                    collectionData.Name + "_Complete",
                    int.Parse(dic["RepeatRewardCount"]),
                    collectionData.Name + "_Repeat");

                CollectionDictionary.Add(seasonName, collectionData);
            }
        }

        private void InitializeSpecialCollection(JsonSheet<string, Dictionary<string, string>> data)
        {
            // Special collections parse their card list the same way as team collections, but
            // their cards are not checked against PlayerPrefs.
            var typeList = data.Values.Where(x => x["Type"] == ClientMV.Protocol.CollectionType.SpecialCard.ToString()).ToList();

            foreach (var dic in typeList)
            {
                var seasonName = dic["Name"];
                var collectionData = new CollectionData();
                collectionData.Name = seasonName;
                collectionData.Type = (ClientMV.Protocol.CollectionType)System.Enum.Parse(typeof(ClientMV.Protocol.CollectionType), dic["Type"]);
                collectionData.DisplayNameKey = dic["DisplayNameKey"];
                collectionData.DisplayName = dic["DisplayName"];
                collectionData.TeamDescriptionKey = dic["TeamDescriptionKey"];
                collectionData.TeamDescription = dic["TeamDescription"];
                collectionData.CardNameList = dic["CardNameList"].Split('/').ToList();
                collectionData.CompleteProductImage = dic["CompleteProductImage"];

                collectionData.Rewards = new ClientMV.Protocol.ProgressRewardData(
                    int.Parse(dic["MaxCount"]),
                    collectionData.Name + "_Complete",
                    int.Parse(dic["RepeatRewardCount"]),
                    collectionData.Name + "_Repeat");

                CollectionDictionary.Add(seasonName, collectionData);
            }            
        }

        private void InitializeSpecialStarCollection(JsonSheet<string, Dictionary<string, string>> data)
        {
            var typeList = data.Values.Where(x => x["Type"] == ClientMV.Protocol.CollectionType.SpecialStar.ToString()).ToList();

            foreach (var dic in typeList)
            {
                var seasonName = dic["Name"];
                var collectionData = new CollectionData();
                collectionData.Name = seasonName;
                collectionData.Type = (ClientMV.Protocol.CollectionType)System.Enum.Parse(typeof(ClientMV.Protocol.CollectionType), dic["Type"]);
                collectionData.DisplayNameKey = dic["DisplayNameKey"];
                collectionData.DisplayName = dic["DisplayName"];
                collectionData.TeamDescriptionKey = dic["TeamDescriptionKey"];
                collectionData.TeamDescription = dic["TeamDescription"];
                // Star collections get an empty card list, so readers of CardNameList need no null
                // check.
                collectionData.CardNameList = new List<string>();
                collectionData.CompleteProductImage = dic["CompleteProductImage"];

                collectionData.Rewards = new ClientMV.Protocol.ProgressRewardData(
                    int.Parse(dic["MaxCount"]),
                    collectionData.Name + "_Complete",
                    int.Parse(dic["RepeatRewardCount"]),
                    collectionData.Name + "_Repeat");

                CollectionDictionary.Add(seasonName, collectionData);
            }
        }

        /// <summary>
        /// A name already in the set causes no write. Otherwise the flag is stored and PlayerPrefs
        /// is saved right away.
        /// </summary>
        public void SetFindCard(string cardName)
        {
            if (!FindedCardSet.Contains(cardName))
            {
                FindedCardSet.Add(cardName);

                PlayerPrefs.SetInt(string.Format(findCardFormat, cardName), 1);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Marks the leader and every deck card as found in one pass and sets flags only for new
        /// names. PlayerPrefs.Save runs once at the end, and only if at least one name was new.
        /// </summary>
        public void SetFindCard(DeckInfo deckInfo)
        {
            bool isNew = false;
            if (!FindedCardSet.Contains(deckInfo.LeaderCard))
            {
                FindedCardSet.Add(deckInfo.LeaderCard);
                PlayerPrefs.SetInt(string.Format(findCardFormat, deckInfo.LeaderCard), 1);
                isNew = true;
            }

            foreach (var card in deckInfo.Cards)
            {
                var cardNameText = card.CardName;
                if (!FindedCardSet.Contains(cardNameText))
                {
                    FindedCardSet.Add(cardNameText);
                    PlayerPrefs.SetInt(string.Format(findCardFormat, cardNameText), 1);
                    isNew = true;
                }
            }

            if (isNew)
                PlayerPrefs.Save();
        }
    }
}
