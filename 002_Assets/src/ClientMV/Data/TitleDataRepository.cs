/*
 * Loads town title records from encoded JSON into a table keyed by TitleName. Get indexes the
 * table directly, so an absent key throws KeyNotFoundException. Find scans the values linearly by
 * Name and returns null when none matches.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel;
using IxmeZa;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.Data
{
    //마을에서의 타이틀 데이터.
    [JsonObject(MemberSerialization.Fields), HideReferenceObjectPicker]
    public class TitleData
    {  
        /// <summary>
        /// With MemberSerialization.Fields, Newtonsoft.Json fills these readonly fields from the
        /// JSON.
        /// </summary>
        [ReadOnly] public readonly string Name;
        [ReadOnly] public readonly string DisplayNameKey;
        [ReadOnly] public readonly string DisplayDescKey;

        //네트워크 통신 시 사용.
        public TitleData()
        {
           
        }
    }

    public class TitleDataRepository
    {
        public TitleDataRepository()
        {
            Data = BundleResources.LoadEncodedJson<Dictionary<TitleName, TitleData>>("Data/TitleData");
        }

        public Dictionary<TitleName, TitleData> Data { get; private set; }

        public TitleData Get(TitleName name)
        {
            return Data[name];
        }

        public TitleData Find(string name)
        {
            return Data.Values.FirstOrDefault(x => x.Name == name);
        }
    }
}
