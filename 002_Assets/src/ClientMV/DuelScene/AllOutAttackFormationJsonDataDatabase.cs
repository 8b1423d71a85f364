/*
 * Keeps a list of formation JSON records and treats FormationID as the key for merging and
 * removal. UpdateValues passes each incoming record to AddOrReplace: an ID already present goes to
 * Replace together with the existing entry, and a new ID is appended. For example, holding IDs 1
 * and 2 and merging 2 and 3 replaces 2 and adds 3. ToAllOutAttackFormations projects the current
 * list into AllOutAttackFormation objects.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using Melvezo;

namespace ClientMV.DuelScene
{
    public class AllOutAttackFormationJsonDataDatabase
    {
        public AllOutAttackFormationJsonDataDatabase()
        {
            Database = new List<AllOutAttackFormationJsonData>();
        }

        public AllOutAttackFormationJsonDataDatabase(List<AllOutAttackFormationJsonData> formations)
        {
            Database = new List<AllOutAttackFormationJsonData>(formations);
        }

        /// <summary>
        /// JsonProperty lets Newtonsoft.Json assign this property through its private setter during
        /// deserialisation.
        /// </summary>
        [JsonProperty]
        public List<AllOutAttackFormationJsonData> Database { get; private set; }

        public List<AllOutAttackFormation> ToAllOutAttackFormations()
        {
            return Database
                .Select(data => new AllOutAttackFormation(data.FormationID, data.FormationType))
                .ToList();
        }

        public void UpdateValues(List<AllOutAttackFormationJsonData> newDataList)
        {
            // A repeated ID inside newDataList is appended on its first occurrence, and each later
            // occurrence goes through Replace against that entry.
            foreach(var formationData in newDataList) {
                AddOrReplace(formationData);
            }
        }

        public void AddOrReplace(AllOutAttackFormationJsonData newData)
        {
            // Find returns only the first record with a matching ID.
            var findFormationData = Database.Find(data => data.FormationID == newData.FormationID);
            if(findFormationData != null) {
                Database.Replace(findFormationData, newData);
            }
            else {
                Database.Add(newData);
            }
        }

        public void Remove(AllOutAttackFormationJsonData formation)
        {
            // Matches by FormationID rather than by reference, so a different object with the same
            // ID is still targeted.
            Database.Remove(data => data.FormationID == formation.FormationID);
        }
    }
}
