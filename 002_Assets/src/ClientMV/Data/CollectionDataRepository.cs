/*
 * Builds every collection from one bundled sheet of string-valued rows, sending rows by their Type
 * column to one initializer per collection kind. Team and special collections take cards from a
 * slash-separated column, and season collections pick cards from the card repository. Star
 * collections start empty, and the minion collection gathers names from a second JSON resource.
 * Each collection gets reward keys derived from its name. After the initializers run, the
 * constructor records which listed cards have a nonzero "FindCard_" player preference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Protocol;
using EvtaRel.Data;
using EvtaRel;
using Melvezo;
using IxmeZa;
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ClientMV.Data
{
    public class CollectionDataRepository
    {
        /// <summary>
        /// Keyed by the row's Name. Names must be unique across all types because Add throws on a
        /// repeat.
        /// </summary>
        public Dictionary<string, CollectionData> CollectionDictionary { get; private set; }
        public Dictionary<string, MinionCollectionData> MinionCollectionDictionary { get; private set; }
        /// <summary>
        /// Names of listed cards whose FindCard_{name} preference is nonzero. A card listed in
        /// several collections appears once.
        /// </summary>
        public HashSet<string> FindedCardSet { get; private set; }

        readonly string dataPath = "Data/CollectionData";
        readonly string findCardFormat = "FindCard_{0}";

        public CollectionDataRepository()
        {
            CollectionDictionary = new Dictionary<string, CollectionData>();
            string jsonString = BundleResources.LoadEncodedText(dataPath);
            // Each row maps column names to text. A missing column, or a count that is not
            // numeric, makes the initializers throw.
            var sheet = JsonSheet<string, Dictionary<string, string>>.Deserialize(jsonString);

            // Runs team, season, special, special-star, then minion. The card scan below must
            // follow them so that every CardNameList is set.
            InitializeTeamCollection(sheet);
            InitializeSeasonCollection(sheet);
            InitializeSpecialCollection(sheet);
            InitializeSpecialStarCollection(sheet);
            InitializeMinionCollection(sheet);

            // Example: card "Ace" counts as found when PlayerPrefs "FindCard_Ace" holds a nonzero
            // int; a missing key reads as 0, which means not found.
            FindedCardSet = new HashSet<string>(CollectionDictionary.Values
                .SelectMany(x => x.CardNameList)
                .Where(x => UnityEngine.PlayerPrefs.GetInt(string.Format(findCardFormat, x), 0) != 0));
        }

        void InitializeTeamCollection(JsonSheet<string, Dictionary<string, string>> data)
        {
            // Type is compared with the enum's name text, so rows must spell it exactly.
            var collectionData = data.Values.Where(x => x["Type"] == CollectionType.TeamCard.ToString());
            foreach (var collectionDataRow in collectionData)
            {
                var name = collectionDataRow["Name"];

                var collection = new CollectionData
                {
                    Name = name,
                    Type = (CollectionType)System.Enum.Parse(typeof(CollectionType), collectionDataRow["Type"]),
                    DisplayNameKey = collectionDataRow["DisplayNameKey"],
                    DisplayName = collectionDataRow["DisplayName"],
                    TeamDescriptionKey = collectionDataRow["TeamDescriptionKey"],
                    TeamDescription = collectionDataRow["TeamDescription"],
                    CardNameList = collectionDataRow["CardNameList"].Split('/').ToList(),
                    CompleteProductImage = collectionDataRow["CompleteProductImage"],
                };
                // Example: collection "Alpha" gets reward keys "Alpha_Complete" and
                // "Alpha_Repeat", with MaxCount and RepeatRewardCount parsed as ints.
                collection.Rewards = new ProgressRewardData(int.Parse(collectionDataRow["MaxCount"]), collection.Name + "_Complete", int.Parse(collectionDataRow["RepeatRewardCount"]), collection.Name + "_Repeat");

                CollectionDictionary.Add(name, collection);
            }
        }

        void InitializeSeasonCollection(JsonSheet<string, Dictionary<string, string>> data)
        {
            // DB.CardDataRepository must be loaded before this repository is constructed.
            var cardData = DB.CardDataRepository.GetAllCard();
            var seasonData = data.Values.Where(x => x["Type"] == CollectionType.SeasonCard.ToString());
            foreach (var season in seasonData)
            {
                var seasonName = season["Name"];
                // Lists cards that are not generateBan, have Progress.Completed, and whose season
                // equals the row's Name. Season rows supply no description keys, so those stay
                // null.
                var collection = new CollectionData
                {
                    Name = seasonName,
                    Type = (CollectionType)System.Enum.Parse(typeof(CollectionType), season["Type"]),
                    DisplayNameKey = season["DisplayNameKey"],
                    DisplayName = season["DisplayName"],
                    CardNameList = cardData
                        .Where(x => 
                            !x.generateBan && 
                            x.progress == Progress.Completed && 
                            x.season == seasonName)
                        .Select(x => 
                            x.name)
                        .ToList(),
                    CompleteProductImage = season["CompleteProductImage"],
                };
                collection.Rewards = new ProgressRewardData(int.Parse(season["MaxCount"]), collection.Name + "_Complete", int.Parse(season["RepeatRewardCount"]), collection.Name + "_Repeat");

                CollectionDictionary.Add(seasonName, collection);
            }
        }

        void InitializeSpecialCollection(JsonSheet<string, Dictionary<string, string>> data)
        {
            var collectionData = data.Values.Where(x => x["Type"] == CollectionType.SpecialCard.ToString());
            foreach (var collectionDataRow in collectionData)
            {
                var name = collectionDataRow["Name"];

                // Only special collections read UnlockKey; other kinds leave it null.
                var collection = new CollectionData
                {
                    Name = name,
                    Type = (CollectionType)System.Enum.Parse(typeof(CollectionType), collectionDataRow["Type"]),
                    UnlockKey = collectionDataRow["UnlockKey"],
                    DisplayNameKey = collectionDataRow["DisplayNameKey"],
                    DisplayName = collectionDataRow["DisplayName"],
                    TeamDescriptionKey = collectionDataRow["TeamDescriptionKey"],
                    TeamDescription = collectionDataRow["TeamDescription"],
                    CardNameList = collectionDataRow["CardNameList"].Split('/').ToList(),
                    CompleteProductImage = collectionDataRow["CompleteProductImage"],
                };
                collection.Rewards = new ProgressRewardData(
                    int.Parse(collectionDataRow["MaxCount"]),
                    collection.Name + "_Complete",
                    int.Parse(collectionDataRow["RepeatRewardCount"]),
                    collection.Name + "_Repeat"
                );

                CollectionDictionary.Add(name, collection);
            }
        }

        void InitializeSpecialStarCollection(JsonSheet<string, Dictionary<string, string>> data)
        {
            var collectionData = data.Values.Where(x => x["Type"] == CollectionType.SpecialStar.ToString());
            foreach (var collectionDataRow in collectionData)
            {
                var name = collectionDataRow["Name"];

                // Star collections start with an empty card list, and this code adds no cards to
                // it.
                var collection = new CollectionData
                {
                    Name = name,
                    Type = (CollectionType)System.Enum.Parse(typeof(CollectionType), collectionDataRow["Type"]),
                    DisplayNameKey = collectionDataRow["DisplayNameKey"],
                    DisplayName = collectionDataRow["DisplayName"],
                    TeamDescriptionKey = collectionDataRow["TeamDescriptionKey"],
                    TeamDescription = collectionDataRow["TeamDescription"],
                    CardNameList = new List<string>(),
                    CompleteProductImage = collectionDataRow["CompleteProductImage"],
                };
                collection.Rewards = new ProgressRewardData(
                    int.Parse(collectionDataRow["MaxCount"]),
                    collection.Name + "_Complete",
                    int.Parse(collectionDataRow["RepeatRewardCount"]),
                    collection.Name + "_Repeat"
                );

                CollectionDictionary.Add(name, collection);
            }
        }

        void InitializeMinionCollection(JsonSheet<string, Dictionary<string, string>> data)
        {
            // Entries are keyed by name, and each holds a slash-separated CardNameList string.
            MinionCollectionDictionary = 
                BundleResources.LoadEncodedJson<Dictionary<string, MinionCollectionData>>("Data/CollectionMinionData");

            var collectionData = data.Values.Where(x => x["Type"] == CollectionType.Minion.ToString());
            foreach (var collectionDataRow in collectionData)
            {
                var name = collectionDataRow["Name"];

                var collection = new CollectionData
                {
                    Name = name,
                    Type = (CollectionType)System.Enum.Parse(typeof(CollectionType), collectionDataRow["Type"]),
                    DisplayNameKey = collectionDataRow["DisplayNameKey"],
                    DisplayName = collectionDataRow["DisplayName"],
                    TeamDescriptionKey = collectionDataRow["TeamDescriptionKey"],
                    TeamDescription = collectionDataRow["TeamDescription"],
                    CardNameList = new List<string>(),
                    CompleteProductImage = collectionDataRow["CompleteProductImage"],
                };

                // Every Minion-type row receives the card names of every minion entry, in
                // dictionary order. A name repeated across entries appears more than once in the
                // list.
                foreach (var minion in MinionCollectionDictionary.Values)
                {
                    // Example: "Imp/Ogre" adds "Imp" and "Ogre".
                    var cardNames = minion.CardNameList.Split('/');
                    if (!cardNames.Any())
                    {
                        Trace.Error("미니언 데이터가 누락되었습니다.");
                    }

                    collection.CardNameList.AddRange(cardNames);
                }

                collection.Rewards = new ProgressRewardData(
                    int.Parse(collectionDataRow["MaxCount"]),
                    collection.Name + "_Complete",
                    int.Parse(collectionDataRow["RepeatRewardCount"]),
                    collection.Name + "_Repeat"
                );

                CollectionDictionary.Add(name, collection);
            }
        }
    }
}
