/*
 * Holds one card asset bundle name that is serialized and set in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class CardAssetBundleNameSelector
{
    [SerializeField]
    string selectedCardAssetBundleName;
    
    public string SelectedCardAssetBundleName { get	 { return selectedCardAssetBundleName;	 } private set {} }
}
