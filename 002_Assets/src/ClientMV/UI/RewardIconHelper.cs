/*
 * Maps a reward to the state name a reward icon should show, given a product data entry, a product
 * type enum or a type string. Card rewards map by rarity to a random-card state. Random boxes and
 * card packs show "RandomBox" when an image exists, and otherwise a random-card state read from
 * their name. Money maps to a chest key icon or to its own name. Cash maps to its name without
 * "Cash". Leader and Exp, like any type not listed, map to the type string itself.
 */
using System;
using System.Linq;
using ClientMV.Data;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public static class RewardIconHelper
    {
        public static string GetState(ProductData data)
        {
            return GetState(data.Type.ToString(), data.Name, data.Image);
        }

        public static string GetState(ProductType type, string name, string image = null)
        {
            return GetState(type.ToString(), name, image);
        }

        public static string GetState(string type, string name, string image = null)
        {
            string state = "";
            switch (type)
            {
                case "Card":
                    state = type;
                    var card = CardDataRepository.GetCardData(name);
                    // Each rarity maps to the same state used for random cards of that rarity. A
                    // rarity not listed here keeps the state "Card".
                    if (card.rarity == CardRarity.Common)
                    {
                        state = "CommonRandomCard";
                    }
                    if (card.rarity == CardRarity.Uncommon)
                    {
                        state = "UncommonRandomCard";
                    }
                    if (card.rarity == CardRarity.Rare)
                    {
                        state = "RareRandomCard";
                    }
                    if (card.rarity == CardRarity.Epic)
                    {
                        state = "EpicRandomCard";
                    }
                    if (card.rarity == CardRarity.Legendary)
                    {
                        state = "LegendaryRandomCard";
                    }
                    break;
                case "Leader":
                    state = type;
                    break;
                case "RandomBox":
                case "CardPack":
                    RandomBoxData randomBoxData = RandomBoxDataRepository.GetRandomBoxData(name);
                    // Box data from the repository supplies the image when it exists, and
                    // otherwise the image argument is used. Only an empty image makes the icon
                    // depend on the name.
                    if (StringExtMethod.IsNullOrEmpty(randomBoxData != null ? randomBoxData.Image : image))
                    {
                        if (name.Contains("Card"))
                        {
                            // Contains is case-sensitive, so "Uncommon" does not match "Common".
                            // The checks run in order, and the first match wins.
                            if (name.Contains("Common"))
                            {
                                state = "CommonRandomCard";
                            }
                            else if (name.Contains("Uncommon"))
                            {
                                state = "UncommonRandomCard";
                            }
                            else if (name.Contains("Rare"))
                            {
                                state = "RareRandomCard";
                            }
                            else if (name.Contains("Epic"))
                            {
                                state = "EpicRandomCard";
                            }
                            else if (name.Contains("Legendary"))
                            {
                                state = "LegendaryRandomCard";
                            }
                            else
                            {
                                state = "RandomCard";
                            }
                        }
                        else
                        {
                            state = "RandomCard";
                        }
                    }
                    else
                    {
                        state = "RandomBox";
                    }
                    break;
                case "Money":
                    // A money name that is a personal chest key shows that key's icon, and any
                    // other money name is itself the state.
                    PersonalChestKeyData personalChestKeyData = RandomBoxDataRepository.GetPersonalChestKeyData(name);
                    if (personalChestKeyData != null)
                    {
                        state = personalChestKeyData.KeyIcon;
                    }
                    else
                    {
                        state = name;
                    }

                    break;
                case "Exp":
                    state = type;
                    break;
                case "Cash":
                    // "Cash100" becomes "100".
                    state = name.Replace("Cash", "");
                    break;
                default:
                    state = type;
                    break;
            }

            return state;
        }
    }
}
