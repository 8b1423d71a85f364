/*
 * Fetches the names of valid card-data asset bundles from AssetBundleModule and caches them in a
 * repository. Update runs a ValidBundlesQuery filtered to CardData through the querist extension
 * and replaces the cached list. ValidAssetBundleNames returns that cached list, which is empty
 * until the first Update.
 */
using System.Collections.Generic;
using System.Linq;

namespace ClientMV.AssetBundle
{
    public class ValidAssetBundleQuerist
    {
    }

    public static class ValidAssetBundleQueristExt
    {
        public static List<string> QueryValidCardAssetBundleNames(this ValidAssetBundleQuerist querist)
        {
            var query = GetValidCardAssetBundlesQuery();
            // A failed query yields an empty list rather than null.
            if (query.Query())
            {
                var validAssetBundleNames = query.ValidAssetBundleNames.ToList();
                return validAssetBundleNames;
            }
            return new List<string>();
        }

        static AssetBundleModule.ValidBundlesQuery GetValidCardAssetBundlesQuery()
        {
            var query = new AssetBundleModule.ValidBundlesQuery();
            query.FilterType = AssetBundleModule.ValidBundlesQuery.BundleType.CardData;
            return query;
        }
    }

    public class ValidCardAssetBundleRepository : ValidAssetBundleRepository
    {
        List<string> validCardAssetBundleNames = new List<string>();

        public List<string> ValidAssetBundleNames()
        {
            return validCardAssetBundleNames;
        }

        public void Update()
        {
            var querist = new ValidAssetBundleQuerist();
            // Replaces the list as a whole, so lists handed out earlier keep the old names.
            validCardAssetBundleNames = querist.QueryValidCardAssetBundleNames();
        }
    }
}
