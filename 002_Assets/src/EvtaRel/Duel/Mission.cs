
/*
 * Holds a record key and the count required for it, both set once at construction.
 */
namespace EvtaRel.Duel
{
    public class Mission
    {
        public Mission(string record, int required)
        {
            this.Record = record;
            this.Required = required;
        }

        public string Record { get; private set; }
        public int Required { get; private set; }
    }
}
