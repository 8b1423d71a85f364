/*
 * Pairs a name with a data string, both public fields set by the constructor.
 */
using Newtonsoft.Json;

namespace EvtaRel
{
    public class DuelExecutionItem
    {
        public string name;
        public string data;

        public DuelExecutionItem(string name, string data)
        {
            this.name = name;
            this.data = data;
        }
    }
}
