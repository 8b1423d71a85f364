/*
 * Holds the player's run state: HP capped by MaxHp, the current deck, and the held power-ups.
 * Power-ups act through a chain: ProcessPowers lets every held power-up adjust a list of powers in
 * turn, then applies each power to the RoguelikeModule found through GameSystem. The power-up list
 * starts with the default one and only grows or has entries replaced, so it is never empty.
 */
using System.Collections.Generic;
using System.Text;
using Melvezo;
using EvtaRel;

namespace ClientMV.Roguelike
{
    public class RoguelikeUserStatus
    {
        public RoguelikeUserStatus(int hp, DeckInfo deckInfo, PowerUpBase defaultPowerUp)
        {
            Hp = hp;
            MaxHp = hp;
            DeckInfo = deckInfo;
            powerUpList = new List<PowerUpBase>();
            powerUpList.Add(defaultPowerUp);
        }

        public int Hp { get; private set; }
        public int MaxHp { get; private set; }
        public DeckInfo DeckInfo { get; private set; }

        private List<PowerUpBase> powerUpList;


        public void SetDeckInfo(DeckInfo deckInfo)
        {
            DeckInfo = deckInfo;
        }

        public void SetHp(int hp_)
        {
            // Only the upper bound is enforced: with MaxHp 3000, SetHp(3500) gives 3000, while
            // negative values pass through unchanged.
            Hp = UnityEngine.Mathf.Min(hp_, MaxHp);
        }

        public void ReplaceCard(CardInfo from, CardInfo to)
        {
            DeckInfo.Cards.Replace(from, to);
        }

        public void ReplaceCard(int fromIndex, string toCardName)
        {
            DeckInfo.Cards[fromIndex] = new CardInfo(toCardName, 1);
        }


        /// <summary>
        /// A new power-up replaces the first held one whose type it is an instance of, so a second
        /// PowerUp_X replaces the first rather than stacking. If i ends equal to Count, nothing
        /// matched and the power-up is appended. Then power-ups whose condition holds for a null
        /// duel module fire once.
        /// </summary>
        public void AddPowerUp(PowerUpBase powerUp)
        {
            int i = 0;
            for (; i < powerUpList.Count; ++i)
            {
                var type = powerUpList[i].GetType();
                if (type.IsInstanceOfType(powerUp))
                {
                    powerUpList[i] = powerUp;
                    break;
                }
            }

            if (i == powerUpList.Count)
            {
                powerUpList.Add(powerUp);
            }

            ProcessPowerUp(null);
        }

        public void ProcessPowerUp(DuelModule duelModule)
        {
            var powerList = new List<IPower>();
            foreach (var powerUp in powerUpList)
            {
                if (powerUp.CheckCondition(duelModule))
                {
                    powerList.AddRange(powerUp.CreatePowers());
                }
            }
            ProcessPowers(new LinkedList<IPower>(powerList));
        }

        public void ProcessPowers(params IPower[] powers)
        {
            ProcessPowers(new LinkedList<IPower>(powers));
        }

        public void ProcessPowers(LinkedList<IPower> powerList)
        {
            // Each held power-up may rewrite the list by ref, in held order, before any power
            // applies.
            foreach (var powerUp in powerUpList)
            {
                powerUp.Chain(ref powerList);
            }

            RoguelikeModule roguelikeModule = GameSystem.FindModule<RoguelikeModule>();
            foreach (var power in powerList)
            {
                power.Process(roguelikeModule);
            }
        }

        public bool IsRevisable()
        {
            foreach (var powerUp in powerUpList)
            {
                if (powerUp is PowerUp_C1)
                {
                    return false;
                }
            }

            return true;
        }

        public bool IsRecoverable()
        {
            foreach (var powerUp in powerUpList)
            {
                if (powerUp is PowerUp_D)
                {
                    return false;
                }
            }

            return true;
        }

        public string GetPowerUpListString()
        {
            var builder = new StringBuilder();
            foreach (var powerUp in powerUpList)
            {
                builder.Append(powerUp.AliasName);
                builder.Append(", ");
            }

            // Drops the trailing ", ": for A and B the builder holds "A, B, " and this returns "A,
            // B". It needs a non-empty list, which the constructor ensures.
            return builder.ToString(0, builder.Length - 2);
        }
    }
}
