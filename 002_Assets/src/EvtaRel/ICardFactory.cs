/*
 * Card lookup: CardData by description or by name, plus the full list of card names.
 */
using System.Collections.Generic;
using EvtaRel.Data;

namespace EvtaRel
{
    public interface ICardFactory
    {
        CardData GetCardData(CardDesc desc);
        CardData GetCardData(string name);
        List<string> GetAllCardNames();
    }
}
