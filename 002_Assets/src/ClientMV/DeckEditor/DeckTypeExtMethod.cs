using EvtaRel.Duel;
using ClientMV;
using EvtaRel.Data;

namespace ClientMV.DeckEditor
{
    public static class DeckTypeExtMethod
    {
        /// <summary>
        /// DateType을 기준으로 DeckType을 변환
        /// 게임 중에 잠재적 위험을 제거하기 위해 
        /// 각각의 DuelType별로 Deck을 가지고 동작 하도록 변경된 상황에서 사용한다
        /// </summary>
        /// <param name="duelType">DuelType</param>
        public static DeckType GetDeckType(this DuelType duelType)
        {
			// Blitz is checked first, so a duel type that is both blitz and elimination maps to
			// the Blitz deck.
			if(duelType.IsBlitzMode())
			{
				return DeckType.Blitz;
			}
			else if (duelType == EvtaRel.Duel.DuelType.LabArena)
			{
				return DeckType.Laboratory_Arena;
			}
			else if(duelType.IsEliminationMode())
			{
				return DeckType.Elimination;
			}
            // All other duel types share the Default deck.
            return DeckType.Default;
        }
    }
}
