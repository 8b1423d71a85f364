/*
 * Duel creation.
 */
using EvtaRel;
using EvtaRel.Duel;

namespace EvtaRel
{
    public interface IDuelGenerator
    {
        /// <summary>
        /// Builds a duel from a type, two levels, two decks, a random seed and option sets.
        /// </summary>
        IDuel Generate(DuelType duelType, int level1, int level2, DeckInfo deck1, DeckInfo deck2, int randomSeed, bool useDevDuelOptions, ChallengeDuelOptions arenaDuelOptions, bool useDebugDuelOptions);
        /// <summary>
        /// Rebuilds a duel from a serialized string.
        /// </summary>
        IDuel Generate(string serializedDuel, bool useDevDuelOptions, bool useLightPVPOptions);
    }
}
