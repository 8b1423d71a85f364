/*
 * Reads the table that maps each AIMode to the names of its brain and score sets from encoded
 * JSON, and returns the entry for a mode or null when there is none.
 */
using System.Collections.Generic;
using ClientMV.DuelScene;
using EvtaRel.Duel.AI;
using IxmeZa;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.Data
{
    internal class AIModeDataRepository
    {
        private const string DATA_PATH = "Data/AIMode";

        private Dictionary<AIMode, AIModeData> data;


        public AIModeDataRepository()
        {
            Load();
        }

        public void Load()
        {   
            data = BundleResources.LoadEncodedJson<Dictionary<AIMode, AIModeData>>(DATA_PATH);
        }

        public AIModeData Get(AIMode aiMode)
        {
            if(data.ContainsKey(aiMode))
            {
                return data[aiMode];
            }
            return null;
        }
        

        /// <summary>
        /// Holds the two names that AIDataRepository uses as keys into the brain and score
        /// repositories.
        /// </summary>
        public class AIModeData
        {
            public readonly string Brain;
            public readonly string Score;

            /// <summary>
            /// Lets the JSON deserializer set the readonly fields through this constructor,
            /// matching the brain and score properties to its parameter names.
            /// </summary>
            [JsonConstructor]
            public AIModeData(string brain, string score)
            {
                this.Brain = brain;
                this.Score = score;
            }
        }
    }
}
