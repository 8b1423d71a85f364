/*
 * Holds synergy counts per tag, the ids of the characters that contributed, and the tag with the
 * highest count. The constructor derives MostSharedSynergy from the dictionary. All three public
 * Create overloads return an empty info. Among the private helpers, Register seeds a dictionary
 * with one card's non-empty tags at 0. Count then walks the battlefield, skipping the card itself,
 * characters under another controller and KO'd ones. It raises the counts of tags that are already
 * registered and records each character that matched at least one tag. RegisterAndCount raises a
 * tag's count or adds the tag at 1.
 */
using System.Collections.Generic;

using EvtaRel.Data;
using Melvezo;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 최대카운트된 시너지 정보와 최대카운트된 시너지와 관련된 캐릭터들에 대한 정보를 가진다.
    /// </summary>
    public class SynergyInfo
    {
        [JsonProperty]
        public readonly Dictionary<string, int> SynergyCount;
        [JsonProperty]
        public readonly List<int> SynergyCharacters;
        [JsonProperty]
        public readonly string MostSharedSynergy;

        [JsonConstructor]
        public SynergyInfo(Dictionary<string, int> synergyCount, List<int> synergyCharacters)
        {
            SynergyCount = synergyCount;
            SynergyCharacters = synergyCharacters;
            // The comparison is strict, so among equal counts the first one enumerated wins. For
            // example, {A:2, B:3, C:3} in that order gives B. If the dictionary is empty or every
            // count is 0, MostSharedSynergy stays null.
            int maxSynergyCount = 0;
            foreach (KeyValuePair<string, int> pair in SynergyCount)
            {
                if (pair.Value > maxSynergyCount)
                {
                    MostSharedSynergy = pair.Key;
                    maxSynergyCount = pair.Value;
                }
            }
        }

        /// <summary>
        /// This value is written to JSON, but the JsonConstructor takes no such argument, so it is
        /// always recomputed from SynergyCharacters.
        /// </summary>
        [JsonProperty]
        public int TotalCount => SynergyCharacters.Count;

        public static SynergyInfo Create(Duel duel, int cardId)
        {
            return new SynergyInfo(new Dictionary<string, int>(), new List<int>());
        }

        public static SynergyInfo Create(Duel duel, CardDesc card)
        {
            return new SynergyInfo(new Dictionary<string, int>(), new List<int>());
        }

        private static Dictionary<string, int> Register(Duel duel, int cardId)
        {
            CardDesc card = duel.FindCardDesc(cardId);
            var synergyCount = Register(duel, card);
            return synergyCount;
        }

        private static Dictionary<string, int> Register(Duel duel, CardDesc card)
        {
            Dictionary<string, int> synergyCount = new Dictionary<string, int>();

            EvtaRel.Data.CardData cardData = duel.CardFactory.GetCardData(card.Name);
            System.Action<string> registerSynergy = delegate (string synergy)
                {
                    if (!synergy.IsNullOrEmpty())
                    {
                        // Assigned, not incremented, so a tag that appears in two of the card's
                        // slots is registered once at 0.
                        synergyCount[synergy] = 0;
                    }
                };

            registerSynergy(cardData.SynergyData1);
            registerSynergy(cardData.SynergyData2);
            registerSynergy(cardData.SynergyData3);

            return synergyCount;
        }

        private static List<int> Count(Duel duel, Dictionary<string, int> synergyCount, int cardId)
        {
            CardDesc card = duel.FindCardDesc(cardId);
            var synergyCharacters = Count(duel, synergyCount, card);
            return synergyCharacters;
        }

        private static List<int> Count(Duel duel, Dictionary<string, int> synergyCount, CardDesc card)
        {
            List<int> synergyCharacters = new List<int>();
            duel.Battlefield.ForEachCharacter(delegate (Slot slot, Character character)
            {
                // The card itself is excluded by comparing card ids.
                if (character.GetCardID() == card.CardId)
                    return;
                if (character.GetController() != card.Controller)
                    return;
                if (character.GetHp() <= 0)
                    return;
                Character ch = character;
                System.Func<string, int> registerAndCountSynergy = delegate (string synergy)
                    {
                        // Only tags the card registered are counted; other tags are ignored.
                        // RegisterAndCount, by contrast, adds unknown tags.
                        if (!synergy.IsNullOrEmpty() && synergyCount.ContainsKey(synergy))
                        {
                            synergyCount[synergy] += 1;
                            return 1;
                        }
                        return 0;
                    };

                int registerSum = registerAndCountSynergy(ch.CardData.SynergyData1);
                registerSum += registerAndCountSynergy(ch.CardData.SynergyData2);
                registerSum += registerAndCountSynergy(ch.CardData.SynergyData3);
                // A character matching two tags raises two counters but is listed once.
                if (registerSum > 0)
                {
                    synergyCharacters.Add(ch.GetCardID());
                }
            });

            return synergyCharacters;
        }

        /// <summary>
        /// Returns 1 for any non-empty tag, whether it was new or already present, and 0 for a null
        /// or empty one.
        /// </summary>
        private static int RegisterAndCount(Dictionary<string, int> synergyCount, string synergy)
        {
            if (!synergy.IsNullOrEmpty())
            {
                if (synergyCount.ContainsKey(synergy))
                {
                    synergyCount[synergy] += 1;
                }
                else
                {
                    synergyCount[synergy] = 1;
                }
                return 1;
            }
            return 0;
        }

        public static SynergyInfo Create(Duel duel, PlayerNo playerNo, HashSet<Slot> matchedSlot)
        {
            return new SynergyInfo(new Dictionary<string, int>(), new List<int>());
        }
    }
}
