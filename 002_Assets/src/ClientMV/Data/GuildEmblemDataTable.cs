/*
 * Loads the guild emblem sprites lazily into one shared static list, taking them from two asset
 * bundle paths, and then hands out copies of that list or finds a sprite by name. Both public
 * getters call LoadEmblemList first, so the two bundles are read only on first use.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.Data
{
    public class GuildEmblemDataTable
    {
        #region public
        public static void LoadEmblemList()
        {
            if (emblemList == null)
            {
                Sprite[] tempImg1 = AssetBundle.AssetBundleManager.LoadAllAssets<Sprite>("images/guild/emblem@bundle", true);
                Sprite[] tempImg2 = AssetBundle.AssetBundleManager.LoadAllAssets<Sprite>("images/guild/emblem@app", true);
                emblemList = new List<Sprite>();
                // Bundle sprites are added before app sprites, so if two share a name, GetEmblem's
                // Find returns the bundle one.
                emblemList.AddRange(tempImg1);
                emblemList.AddRange(tempImg2);
            }
        }

        public static List<Sprite> GuildEmblemList()
        {
            LoadEmblemList();
            return new List<Sprite>(emblemList);
        }

        public static Sprite GetEmblem(string name)
        {
            LoadEmblemList();
            return emblemList.Find(item => item.name == name);
        }
        #endregion public

        #region field
        private static List<Sprite> emblemList;
        #endregion field
    }
}
