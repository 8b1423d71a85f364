/*
 * Maps a set of battlefield slots to an all-out-attack formation type. AllOutAttackFormationID
 * turns a slot list into a sorted, comma-joined key. The repository loads the JSON formation data
 * once, at construction, into a key-to-type dictionary. GetFormation pairs a key with its type,
 * defaulting to NormalFinish for keys the data does not list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using Newtonsoft.Json;
using EvtaRel;
using Newtonsoft.Json.Converters;
namespace ClientMV.DuelScene
{
    public class AllOutAttackFormationRepository
    {
        /// <summary>
        /// Keyed by the comma-joined ID string. It stays empty when the JSON asset does not load,
        /// which makes every formation NormalFinish.
        /// </summary>
        private Dictionary<string, AllOutAttackFormationType> finishFormationDictionary =
            new Dictionary<string, AllOutAttackFormationType>();

        private readonly string dataAssetPath = "Data/AllOutAttackFormationData";

        public AllOutAttackFormationRepository()
        {
            LoadFormations();
        }

        public AllOutAttackFormation GetFormation(AllOutAttackFormationID formationID)
        {
            return new AllOutAttackFormation(formationID, GetFormationType(formationID));
        }

        public AllOutAttackFormation GetFormation(string formationID)
        {
            return new AllOutAttackFormation(formationID, GetFormationType(formationID));
        }

        private AllOutAttackFormationType GetFormationType(AllOutAttackFormationID formationID)
        {
            return GetFormationType(formationID.ID);
        }

        private AllOutAttackFormationType GetFormationType(string formationID)
        {
            return !finishFormationDictionary.ContainsKey(formationID) ? 
                AllOutAttackFormationType.NormalFinish : finishFormationDictionary[formationID];
        }

        private void LoadFormations()
        {
            var db = IxmeZa.BundleResources.LoadJson<AllOutAttackFormationJsonDataDatabase>(dataAssetPath);
            if(db != null)
            {
                List<AllOutAttackFormation> formations = db.ToAllOutAttackFormations();
                foreach(var formation in formations)
                {
                    // Indexer assignment means a repeated ID keeps the last entry's type instead
                    // of throwing.
                    finishFormationDictionary[formation.FormationID] = formation.FormationType;
                }
            }
        }
    }

    public class AllOutAttackFormation
    {
        public AllOutAttackFormation(string formationID, AllOutAttackFormationType formationType)
        {
            FormationID = formationID;
            FormationType = formationType;
        }

        public AllOutAttackFormation(AllOutAttackFormationID formationID, AllOutAttackFormationType formationType)
        {
            FormationID = formationID.ID;
            FormationType = formationType;
        }

        public string FormationID
        {
            get;
            private set;
        }

        public AllOutAttackFormationType FormationType
        {
            get;
            private set;
        }
    }

    public class AllOutAttackFormationID
    {
        public AllOutAttackFormationID(List<SlotEnum> slotEnums)
        {
            Initialize(slotEnums);
        }

        public string ID
        {
            get;
            private set;
        }

        public void Initialize(List<SlotEnum> slotEnums)
        {
            // Sorts the caller's list in place, so the key ignores input order and the caller sees
            // the list reordered.
            slotEnums.Sort();
            this.ID = ConvertToFormationID(slotEnums);
        }

        private string ConvertToFormationID(List<SlotEnum> slotEnums)
        {
            // Joins the slots' integer values, so slots valued 4, 0 and 2 give "0,2,4" after
            // sorting. An empty list gives an empty string.
            return slotEnums.IsEmpty() ? 
                string.Empty : slotEnums.Select(e => ((int)e).ToString()).Aggregate((result, current) => result + "," + current);
        }
    }

    [JsonObject]
    public class AllOutAttackFormationJsonData
    {
        public AllOutAttackFormationJsonData(string formationID, AllOutAttackFormationType formationType)
        {
            this.FormationID = formationID;
            this.FormationType = formationType;
        }

        /// <summary>
        /// The JsonProperty attribute lets Json.NET read and write these properties even though
        /// their setters are private.
        /// </summary>
        [JsonProperty]
        public string FormationID { get; private set; }

        /// <summary>
        /// StringEnumConverter stores the formation type by its enum name instead of its number.
        /// </summary>
        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public AllOutAttackFormationType FormationType { get; private set; }
    }
}
