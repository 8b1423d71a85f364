/*
 * Loads a table of named AI task lists from an encoded JSON resource when the object is built, and
 * returns the list for a name or null when the name is absent.
 */
namespace Assets.Scripts.Data
{
    using System.Collections.Generic;
    using ClientMV.DuelScene;
    using IxmeZa;

    internal class AIBrainDataRepository
    {
        private const string DATA_PATH = "Data/AIBrain";

        private Dictionary<string, List<AITask>> data;


        public AIBrainDataRepository()
        {
            Load();
        }

        public void Load()
        {   
            // Replaces the whole table, so calling Load again rereads the resource.
            data = BundleResources.LoadEncodedJson<Dictionary<string, List<AITask>>>(DATA_PATH);
        }

        public List<AITask> Get(string name)
        {
            if(data.ContainsKey(name))
            {
                return data[name];
            }
            return null;
        }
    }
}
