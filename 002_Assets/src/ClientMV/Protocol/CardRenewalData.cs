/*
 * Holds one card's renewal record (an index string, the card, and a start and end time), stored as
 * given with no check that the start comes before the end.
 */
using System;
using EvtaRel;

namespace ClientMV.Protocol
{
    public class CardRenewalData
    {
        public string Index;
        public CardName name;
        public DateTime StartTime;
        public DateTime EndTime;

        public CardRenewalData(string Index, CardName name, DateTime StartTime, DateTime EndTime)
        {
            this.Index = Index;
            this.name = name;
            this.StartTime = StartTime;
            this.EndTime = EndTime;
        }
    }
}
