/*
 * Keeps a serialized, inspector-editable table of per-card transform adjustments (offset,
 * rotation, reverse flag and scale), keyed by card name. Lookups by card name or by card asset
 * bundle name return the first match, or a new default entry, never null. SetOffsetData updates
 * the matching entry or appends a new one. In both cases it recomputes the bundle name from
 * AssetBundleManager.BundleNameOfCardData.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ClientMV.AssetBundle
{
    [System.Serializable]
    public class CardOffsetSetterData
    {
        public string CardName = string.Empty;
        public string CardAssetBundleName = string.Empty;
        public CardOffsetSetterTransform Transform = new CardOffsetSetterTransform();
    }

    [System.Serializable]
    public class CardOffsetSetterTransform
    {
        public Vector2 Offset;
        public float Rotation;
        public bool Reverse;
        /// <summary>
        /// Starts at 1, while the other transform fields start at zero or false.
        /// </summary>
        public float Scale = 1f;
    }

    [System.Serializable]
    public class CardOffsetSetter
    {
        [SerializeField] CardOffsetSetterData[] dataArray;
        
        public CardOffsetSetter()
        {
            // Starts empty rather than null so that the LINQ lookups work on a new instance.
            dataArray = new CardOffsetSetterData[0];
        }

        public CardOffsetSetterData[] Data
        {
            get	 { return dataArray;	 }
            private set {}
        }

        public CardOffsetSetterData GetOffsetData(string cardName)
        {
            var offsetData = dataArray.FirstOrDefault(data => data.CardName == cardName);
            // The default returned when nothing matches is not stored in the array, so any edits
            // to it are lost.
            return offsetData == null ? new CardOffsetSetterData() : offsetData;
        }
        
        public CardOffsetSetterData GetOffsetDataByCardAssetBundleName(string cardAssetBundleName)
        {
            var offsetData = dataArray.FirstOrDefault(data => data.CardAssetBundleName == cardAssetBundleName);
            return offsetData == null ? new CardOffsetSetterData() : offsetData;
        }

        public void SetOffsetData(string cardName, CardOffsetSetterTransform value)
        {
            if (HasCardNameOf(cardName))
            {
                SetCorrespondData(cardName, value);
            }
            else
            {
                Add(cardName, value);
            }
        }

        bool HasCardNameOf(string cardName)
        {
            for (var i = 0; i < dataArray.Length; i++)
            {
                if (dataArray [i].CardName == cardName)
                {
                    return true;
                }
            }
            return false;
        }

        public List<string> PopulateCardNames()
        {
            return dataArray.Select(data => data.CardName).ToList();
        }

        void SetCorrespondData(string cardName, CardOffsetSetterTransform transform)
        {
            // With duplicate card names, only the first matching entry is ever updated.
            var offsetData = dataArray.FirstOrDefault(data => data.CardName == cardName);
            if (offsetData != null)
            {
                offsetData.CardAssetBundleName = AssetBundleManager.BundleNameOfCardData(cardName);
                // The transform is stored by reference, so later changes the caller makes to that
                // object show up here.
                offsetData.Transform = transform;
            }
        }

        void Add(string cardName, CardOffsetSetterTransform transform)
        {
            ExtendDataArray();
            // Grows the array by one slot per add (Array.Resize copies into a new array) and then
            // fills the new last slot.
            dataArray [dataArray.Length - 1] = new CardOffsetSetterData()
            {
                CardName = cardName,
                CardAssetBundleName = AssetBundleManager.BundleNameOfCardData(cardName),
                Transform = transform
            };
        }

        void ExtendDataArray()
        {
            System.Array.Resize(ref dataArray, dataArray.Length + 1);
        }
    }
}
