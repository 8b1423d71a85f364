/*
 * Values one drop reward shows: gold, experience and an optional card rarity.
 */
using EvtaRel;

namespace ClientMV
{
    internal class DropRewardPresentationData
    {
        public int Gold;
        public int Exp;
		public CardRarity DropCardRarity;
    }
}
