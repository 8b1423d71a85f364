/*
 * Builds a name-to-AIScore table from encoded JSON, where each name maps to integer values per
 * ScoreCase and each value set is wrapped in an AIScore.
 */
using EvtaRel.Duel.AI;
using Melvezo;
using IxmeZa;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class AIScoreDataRepository
    {
        private const string DATA_PATH = "Data/AIScore";

        private Dictionary<string, AIScore> data;
        
        public AIScoreDataRepository()
        {
            Load(false);
        }

        public void Load(bool force = false)
        {
            // Without force, a table that is already built is kept. The constructor passes false,
            // so only Load(true) rebuilds it.
            if(!force && data != null)
                return;

            data = new Dictionary<string,AIScore>();

            var jsonData = BundleResources.LoadEncodedJson<Dictionary<string, EnumDictionary<ScoreCase, int>>>(DATA_PATH);
            // If the resource is missing, the table stays empty, and every later Get logs an error
            // and returns null.
            if(jsonData == null)
                return;

            foreach(var pair in jsonData)
            {
                // Add means two entries with the same name would throw here.
                data.Add(pair.Key, new AIScore(pair.Value));
            }
        }
        
        public AIScore Get(string name)
        {
            if(data.ContainsKey(name))
            {
                return data[name];
            }
            else
            {
                Debug.LogError("AIScore [" + name + "]를 찾지 못하였습니다. 데이터가 올바른지 확인해주세요.");
                return null;
            }                
        }
    }
}
