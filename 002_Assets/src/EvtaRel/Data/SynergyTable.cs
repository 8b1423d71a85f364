/*
 * Builds the card-name lists of synergy teams from collection rows, then answers two lookups over
 * those teams. InitializeSynergyTable walks the rows whose Type is "TeamCard". For each row it
 * finds the SynergyData whose slash-separated CollectionTeam names that row, and appends card
 * names to that team's CardNameList. GetSynergyTeamByCollectionName and GetSynergyTeamByCharacter
 * both scan SynergyDataTable and return the first match or null. SynergyDataTable must be set
 * before any call, and InitializeSynergyTable must run before character lookups, because those
 * search the lists it fills.
 */
using EvtaRel.Data;
using Melvezo;
using System.Collections.Generic;
using System.Linq;

namespace EvtaRel.Data
{
    public class SynergyTable
    {
        public JsonSheet<string, SynergyData> SynergyDataTable { get; set; }

        public void InitializeSynergyTable(JsonSheet<string, Dictionary<string, string>> collectionData, JsonSheet<string, Dictionary<string, string>> collectionMinionData)
        {
            var teamCardSynergyList = collectionData.Values.Where(x =>
            {
                return x["Type"] == "TeamCard";
            });
            foreach (var sd in teamCardSynergyList)
            {
                var collectionName = sd["Name"];
                var synergyData = GetSynergyTeamByCollectionName(collectionName);
                // The team's Character names are added only while the list is still empty, so a
                // second row for the same team adds just its own names. For Character "A/B" and a
                // row CardNameList of "C", the list becomes A, B, C. Duplicate names are kept.
                if (synergyData.Character != null &&
                    synergyData.CardNameList.Count == 0)
                {
                    synergyData.CardNameList.AddRange(synergyData.Character.Split('/').ToList());
                }
                synergyData.CardNameList.AddRange(sd["CardNameList"].Split('/').ToList());
                if (synergyData.CollectionMinion != null)
                {
                    // The minion row is looked up by the team's CollectionMinion key, and its
                    // slash-separated CardNameList is appended after the row's own names.
                    var minionData = collectionMinionData.Get(synergyData.CollectionMinion);
                    synergyData.CardNameList.AddRange(minionData["CardNameList"].Split('/').ToList());
                }
            }
        }

        public SynergyData GetSynergyTeamByCollectionName(string collectionName)
        {
            foreach (var synergyData in SynergyDataTable.Values)
            {
                // Matching is against whole slash-separated elements, so "Ab" does not match a
                // CollectionTeam of "Abc/X".
                var teamNames = synergyData.CollectionTeam.Split('/').ToList();
                if (teamNames.Contains(collectionName))
                {
                    return synergyData;
                }
            }
            return null;
        }

        public SynergyData GetSynergyTeamByCharacter(string characterName)
        {
            foreach (var synergyData in SynergyDataTable.Values)
            {
                // Returns the first team in table order whose list holds the name, so a character
                // listed in two teams resolves to only one of them.
                if (synergyData.CardNameList.Contains(characterName))
                {
                    return synergyData;
                }
            }
            return null;
        }
    }
}
