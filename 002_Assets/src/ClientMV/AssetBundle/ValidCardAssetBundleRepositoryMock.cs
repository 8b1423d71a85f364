/*
 * Stands in for the card repository by deriving bundle names from every card in the local DB
 * instead of querying AssetBundleModule.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using IxmeZa;
using UnityEngine;

namespace ClientMV.AssetBundle
{
    public class ValidCardAssetBundleRepositoryMock : ValidAssetBundleRepository
    {
        List<string> validCardAssetBundleNames = new List<string>();

        public ValidCardAssetBundleRepositoryMock()
        {
            // Runs both DB init phases only when the DB isn't initialized yet, because Update
            // reads DB.CardDataRepository.
            if (!DB.IsInitialized)
            {
                DB.PreAssetBundleInit();
                DB.PostAssetBundleInit();
            }
        }

        public List<string> ValidAssetBundleNames()
        {
            return validCardAssetBundleNames;
        }

        public void Update()
        {
            validCardAssetBundleNames = DB.CardDataRepository.GetAllCardNames().Select(cardName => AssetBundleManager.BundleNameOfCardData(cardName)).ToList();
        }
    }
}
