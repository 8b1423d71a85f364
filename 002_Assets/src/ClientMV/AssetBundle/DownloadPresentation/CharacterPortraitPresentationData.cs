/*
 * Describes in JSON how character portraits are placed. Each numbered position holds per-card
 * adjustments keyed by card asset bundle name, and one more entry holds the background. Lookups
 * never return null: when no entry exists they build a default object, which is not stored back.
 * GetPositionDataAt reads positions 0 to 4 straight from the list, so EnsureNumberOfPositions must
 * pad the list before lookups.
 */
using System.Collections.Generic;
using Melvezo;
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV.AssetBundle.DownloadPresentation
{
    /// <summary>
    /// Adjustment for one card's portrait. The setters are private, but the JsonProperty attributes
    /// let Json.NET assign them during deserialization.
    /// </summary>
    [JsonObject]
    public class PortraitOffsetData
    {
        
        [JsonProperty]
        public string CardName { get; private set; }
        [JsonProperty]
        [JsonConverter(typeof(Vector2JsonConverter))]
        public Vector2 Offset { get; private set; } // default offset (0, 0)
        [JsonProperty]
        public float Rotation { get; private set; } // default rotation 0
        [JsonProperty]
        public float Scale { get; private set; } // default scale 1
        [JsonProperty]
        public bool Reverse { get; private set; } // default false

        /// <summary>
        /// Json.NET builds instances through this public parameterless constructor, so a property
        /// missing from the JSON keeps the default set here. For example, Scale stays 1 rather than
        /// 0.
        /// </summary>
        public PortraitOffsetData()
        {
            CardName = "Dummy";
            Offset = new Vector2(0f, 0f);
            Rotation = 0f;
            Scale = 1f;
            Reverse = false;
        }

        
        /// <summary>
        /// Neutral adjustment for a named card. GetOffsetDataWithBundleName returns one of these
        /// when the dictionary has no entry.
        /// </summary>
        public PortraitOffsetData(string cardName)
        {
            CardName = cardName;
            Offset = new Vector2(0f, 0f);
            Rotation = 0f;
            Scale = 1f;
            Reverse = false;
        }
        
        public PortraitOffsetData(string cardName, Vector2 offset, float rotation, float scale, bool reverse)
        {
            CardName = cardName;
            Offset = offset;
            Rotation = rotation;
            Scale = scale;
            Reverse = reverse;
        }
    }

    /// <summary>
    /// Settings for one portrait position: a base offset and scale, plus per-card overrides keyed
    /// by bundle name.
    /// </summary>
    [JsonObject]
    public class PortraitPositionData
    {
        [JsonProperty]
        public Dictionary<string, PortraitOffsetData> OffsetDataDictionary { get; private set; } // Dictionary<cardAssetBundleName, OffsetData>
        
        [JsonProperty]
        public List<string> WhiteList { get; private set; } // List<cardAssetBundleName>
        [JsonProperty]
        public int PositionNumber { get; private set; } // 0, 1, 2, 3, 4, or Background
        [JsonProperty]
        [JsonConverter(typeof(Vector2JsonConverter))]
        public Vector2 BaseOffset { get; private set; } // default offset (0, 0)
        [JsonProperty]
        public float BaseScale { get; private set; } // default scale 1

        /// <summary>
        /// The collections passed in are stored as given, not copied, so later changes by the
        /// caller show through here.
        /// </summary>
        public PortraitPositionData(
            Dictionary<string, PortraitOffsetData> offsetDataDictionary,
            List<string> whiteList,
            int positionNumber,
            Vector2 positionOffset,
            float baseScale
        )
        {
            OffsetDataDictionary = offsetDataDictionary;
            WhiteList = whiteList;
            PositionNumber = positionNumber;
            BaseOffset = positionOffset;
            BaseScale = baseScale;
        }

        /// <summary>
        /// Empty settings for a given position number. Padding and out-of-range lookups use it, and
        /// because its dictionary is empty every card lookup falls back to the defaults.
        /// </summary>
        public PortraitPositionData(int positionNumber)
        {
            OffsetDataDictionary = new Dictionary<string, PortraitOffsetData>();
            WhiteList = new List<string>(); 
            PositionNumber = positionNumber;
            BaseOffset = Vector2.zero;
            BaseScale = 1f;
        }

        /// <summary>
        /// Json.NET uses this constructor, so PositionNumber is 0 unless the JSON provides it.
        /// </summary>
        public PortraitPositionData()
        {
            OffsetDataDictionary = new Dictionary<string, PortraitOffsetData>();
            WhiteList = new List<string>();
            PositionNumber = 0;
            BaseOffset = Vector2.zero;
            BaseScale = 1f;
        }

        /// <summary>
        /// Maps the card name to its asset bundle name first, because the dictionary is keyed by
        /// bundle name, not card name.
        /// </summary>
        public PortraitOffsetData GetOffsetData(string cardName)
        {
            var bundleName = AssetBundleManager.BundleNameOfCardData(cardName) ?? string.Empty;
            return GetOffsetDataWithBundleName(bundleName);
        }

        public PortraitOffsetData GetOffsetDataWithBundleName(string cardAssetBundleName)
        {
            // Dictionary.ContainsKey throws on a null key, so a null name is looked up as the
            // empty string instead.
            var bundleName = cardAssetBundleName ?? string.Empty;
            if (OffsetDataDictionary.ContainsKey(bundleName))
            {
                return OffsetDataDictionary[bundleName];
            }

            // The fallback is built fresh on each call and never added to the dictionary, so
            // changes to it are lost. Its CardName keeps the original argument, which may be null.
            return new PortraitOffsetData(cardAssetBundleName);
        }
    }

    [JsonObject]
    public class CharacterPortraitPresentationData
    {
        /// <summary>
        /// Count of numbered positions. The background is held separately and does not count toward
        /// it.
        /// </summary>
        public const int NUMBER_OF_POSITIONS = 5;

        [JsonProperty]
        public List<PortraitPositionData> PositionDataList { get; private set; } // List<PortraitPositionData>
        
        [JsonProperty]
        public PortraitPositionData BackgroundData { get; private set; } // Background Data
        
        /// <summary>
        /// Appends entries numbered by their index until five exist. For example, a list of 3 gains
        /// positions 3 and 4. A list of five or more is left unchanged.
        /// </summary>
        public void EnsureNumberOfPositions()
        {
            while (PositionDataList.Count < NUMBER_OF_POSITIONS)
            {
                int positionNumber = PositionDataList.Count;
                PositionDataList.Add(new PortraitPositionData(positionNumber));
            }
        }

        /// <summary>
        /// Json.NET also uses this constructor, and the list starts empty, so callers run
        /// EnsureNumberOfPositions after creating or loading.
        /// </summary>
        public CharacterPortraitPresentationData()
        {
            PositionDataList = new List<PortraitPositionData>();
            BackgroundData = new PortraitPositionData();
        }
        
        public CharacterPortraitPresentationData(
            List<PortraitPositionData> positionDataList,
            PortraitPositionData backgroundData
        )
        {
            PositionDataList = positionDataList;
            BackgroundData = backgroundData;
        }

        /// <summary>
        /// Indices 0 to 4 read the list and assume it has been padded. Any other index gets a fresh
        /// empty entry: for example, -1 yields new PortraitPositionData(-1) with no card overrides.
        /// </summary>
        public PortraitPositionData GetPositionDataAt(int positionNumber)
        {
            if (positionNumber >= 0 && positionNumber < NUMBER_OF_POSITIONS)
            {
                return PositionDataList[positionNumber];
            }
            else
            {
                return new PortraitPositionData(positionNumber);
            }
        }
    }
}
