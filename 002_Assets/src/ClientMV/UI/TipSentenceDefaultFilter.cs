/*
 * Passes every tip sentence, whatever its domains, by always returning true.
 */
using ClientMV.Data;

namespace ClientMV.UI
{
    public class TipSentenceDefaultFilter : ITipSentenceFilter
    {
        public TipSentenceDefaultFilter() { }

        public bool DoFilter( TipSentenceData data )
        {
            return true;
        }
    }
}
