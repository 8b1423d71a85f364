/*
 * Plain data holders for collections: the repository builds CollectionData in code, while
 * MinionCollectionData is read from JSON.
 */
using System;
using IxmeZa;
using Newtonsoft.Json;
using System.Collections.Generic;
using ClientMV.Protocol;
using Melvezo;
using UnityEngine;

namespace ClientMV.Data
{
    public class CollectionData
    {
        public CollectionData()
        { }

        public string Name { get; set; }
        public CollectionType Type { get; set; }
        public string UnlockKey { get; set; }
        public string DisplayNameKey { get; set; }
        public string DisplayName { get; set; }
        public string TeamDescriptionKey { get; set; }
        public string TeamDescription { get; set; }
        /// <summary>
        /// The repository's found-card scan enumerates this list, so it must not be null.
        /// </summary>
        public List<string> CardNameList { get; set; }
        public ProgressRewardData Rewards { get; set; }
        public string CompleteProductImage { get; set; }
    }

    /// <summary>
    /// Serialized by its fields. CardNameList here is one slash-separated string, which the
    /// repository splits into names.
    /// </summary>
    [JsonObject(MemberSerialization = MemberSerialization.Fields)]
    public class MinionCollectionData
    {
        public string Name;
        public string DisplayNameKey;
        public string DisplayName;
        public string TeamDescriptionKey;
        public string TeamDescription;
        public string CardNameList;

        public MinionCollectionData() { }
    }
}
