/*
 * Defines a predicate contract that decides whether a tip sentence is kept.
 */
using ClientMV.Data;

namespace ClientMV.UI
{
    public interface ITipSentenceFilter
    {
        bool DoFilter( TipSentenceData data );
    }
}
