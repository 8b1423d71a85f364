/*
 * Keeps the tip sentences that suit one duel type, mapping the three arena PVP types to Arena and
 * BlitzPVP to Blitz.
 */
using ClientMV.Data;
using EvtaRel.Duel;
using Melvezo;
using System.Collections.Generic;

namespace ClientMV.UI
{
    public class TipSentenceDuelTypeFilter : ITipSentenceFilter
    {
        private DuelType duelType;
        private Dictionary<DuelType, TipSentenceDomain> domainMap;

        public TipSentenceDuelTypeFilter( DuelType duelType )
        {
            this.duelType = duelType;
            domainMap = new Dictionary<DuelType, TipSentenceDomain>();
            domainMap[DuelType.RandomPVP] = TipSentenceDomain.Arena;
            domainMap[DuelType.RankingPVP] = TipSentenceDomain.Arena;
            domainMap[DuelType.LabArena] = TipSentenceDomain.Arena;
            domainMap[DuelType.BlitzPVP] = TipSentenceDomain.Blitz;
        }

        public bool DoFilter( TipSentenceData data )
        {
            bool result = false;

            List<TipSentenceDomain> domainList = data.GetSentenceDomains();
            foreach( TipSentenceDomain domain in domainList )
            {
                // A Common domain passes at once. Otherwise a sentence passes only if one of its
                // domains equals the duel type's mapped domain, so an unmapped duel type keeps
                // only Common sentences and an empty domain list keeps nothing. Example: BlitzPVP
                // with domains Arena and Blitz gives true.
                if( domain == TipSentenceDomain.Common )
                    return true;

                if( domainMap.ContainsKey( duelType ) )
                {
                    result |= (domainMap[duelType] == domain);
                }
            }
            return result;
        }
    }
}
