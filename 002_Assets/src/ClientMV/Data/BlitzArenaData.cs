/*
 * Loads arena entries keyed by string from an encoded JSON resource once, when the repository is
 * constructed. It then answers lookups by key, by the Index field, or as a list sorted by Index.
 */
using EvtaRel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using IxmeZa;
using UnityEngine;
using Random = System.Random;

namespace ClientMV.Data
{
    [JsonObject(MemberSerialization.Fields)]
    public class BlitzArenaData : CompetitiveArenaData
    {
    }


    // 데이타 소스에서 데이타를 가져와서 다른 곳에 적용합니다.
    public class BlitzArenaDataRepository
    {
        private readonly string dataPath = "Data/BlitzArenaData";
        private readonly Dictionary<string, BlitzArenaData> data;

        public BlitzArenaDataRepository()
        {
            data = BundleResources.LoadEncodedJson<Dictionary<string, BlitzArenaData>>(dataPath);
        }

        public BlitzArenaData Find(int index)
        {
            // Copies the values to a list and scans it, returning null when no entry has the
            // index. If several entries share an Index, the first one in enumeration order wins.
            return this.data.Values.ToList().Find(delegate (BlitzArenaData data) { return data.Index == index; });
        }

        public BlitzArenaData Find(string name)
        {
            BlitzArenaData result = null;
            // A missing key leaves result null, so callers get null instead of an exception.
            data.TryGetValue(name, out result);
            return result;
        }


        public List<BlitzArenaData> GetAllValues()
        {
            return this.data.Values.OrderBy(x => x.Index).ToList();
        }
    }
}
