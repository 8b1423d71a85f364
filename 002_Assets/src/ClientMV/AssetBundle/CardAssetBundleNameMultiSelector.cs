/*
 * Holds a serialized array of card asset bundle names and hands out a new List copy of it on each
 * read.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.AssetBundle
{
    [System.Serializable]
    public class CardAssetBundleNameMultiSelector
    {
        [SerializeField]
        string[] selectedCardAssetBundleNames;
        
        public List<string> SelectedCardAssetBundleNames { get	 { return selectedCardAssetBundleNames.ToList();	 } private set {} }
    }
}
