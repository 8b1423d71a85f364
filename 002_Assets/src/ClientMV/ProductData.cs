/*
 * Represents a reward item as a type, name, count and optional image. It turns mail rewards into a
 * merged list in which entries sharing both type and name have their counts summed. Display names
 * come from the global data repositories and localization, with the lookup chosen by product type.
 * GetSortOrder gives each product a rank, and Comparision compares ranks in ascending order.
 * Leaders come first, then boxes and packs, cards by rarity, titles, money and cash in a fixed
 * order, experience, and everything else last.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EvtaRel;
using EvtaRel.Data;
using ClientMV.UI;

namespace ClientMV
{
    public class ProductData
    {
        public readonly ProductType Type;
        public readonly string Name;
        public readonly int Count;
        public readonly string Image;

        public ProductData(ClientMV.ProductType type, string name, int count, string image = null)
        {
            this.Type = type;
            this.Name = name;
            this.Count = count;
            this.Image = image;
        }

        /// <summary>
        /// A product name that is a MoneyType value forces the Money type, whatever the mail's
        /// ProductType says. Otherwise ProductType must be a ClientMV.ProductType name, or
        /// Enum.Parse throws. Image stays null.
        /// </summary>
        public ProductData(MailRewardData mailRewardData)
        {
            if (EnumImpl<MoneyType>.HasValue(mailRewardData.ProductName))
            {
                this.Type = ProductType.Money;
            }
            else
            {
                this.Type = (ClientMV.ProductType)Enum.Parse(typeof(ClientMV.ProductType), mailRewardData.ProductType);
            }
            this.Name = mailRewardData.ProductName;
            this.Count = mailRewardData.Count;
        }

        /// <summary>
        /// Flattens the nested reward groups in order, then merges duplicates.
        /// </summary>
        public static List<ProductData> CreateProductDataList(List<IEnumerable<MailRewardData>> mailRewards)
        {
            var result = new List<ProductData>();

            foreach (var rewards in mailRewards)
            {
                foreach (var reward in rewards)
                {
                    result.Add(new ProductData(reward));
                }
            }

            return MergeProductDataList(result);
        }

        public static List<ProductData> MergeProductDataList(List<ProductData> productDataList)
        {
            var resultList = new List<ProductData>();
            // The key pairs type with name, and KeyValuePair equality compares both parts, so the
            // same name under two types stays as two entries.
            var dictionaryForMerge = new Dictionary<KeyValuePair<ClientMV.ProductType, string>, int>();

            foreach (var productData in productDataList)
            {
                var key = new KeyValuePair<ClientMV.ProductType, string>(productData.Type, productData.Name);

                if (!dictionaryForMerge.ContainsKey(key))
                {
                    dictionaryForMerge.Add(key, 0);
                }

                // Example: Gem x100 and Gem x50, both of type Money, become one Gem x150.
                dictionaryForMerge[key] += productData.Count;
            }

            // Merged entries are built with the three-argument constructor, so none of them
            // carries an Image.
            foreach (var key in dictionaryForMerge.Keys)
            {
                resultList.Add(new ProductData(key.Key, key.Value, dictionaryForMerge[key]));
            }

            return resultList;
        }

        public string GetDisplayName()
        {
            switch (Type)
            {
                case ProductType.RandomBox:
                {
                    // A box name missing from the repository yields null data, and reading
                    // DisplayNameKey then throws.
                    var data = Data.DB.RandomBoxDataRepository.GetRandomBoxData(this.Name);
                    return Data.DB.LocalizationDataRepository.TranslateText(data.DisplayNameKey);
                }

                case ProductType.Money:
                {
                    // Money names that are personal chest keys use the key's localization; every
                    // other name uses a Text/Reward/ key built from the name.
                    var personalChestKeyData = Data.DB.RandomBoxDataRepository.GetPersonalChestKeyData(this.Name);
                    if (personalChestKeyData != null)
                    {
                        return Data.DB.LocalizationDataRepository.TranslateText(personalChestKeyData.NameLocalKey);
                    }
                    else
                    {
                        return Data.DB.LocalizationDataRepository.TranslateText($"Text/Reward/{this.Name}");
                    }
                }

                case ProductType.Cash:
                {
                    // Matches by substring, so CashGem and any other name containing Gem share one
                    // label; Gem is tested before Gold.
                    if (this.Name.Contains("Gem"))
                    {
                        return Data.DB.LocalizationDataRepository.TranslateText("Text/Reward/Gem");
                    }
                    else if (this.Name.Contains("Gold"))
                    {
                        return Data.DB.LocalizationDataRepository.TranslateText("Text/Reward/Gold");
                    }
                    else
                    {
                        return this.Name;
                    }
                }

                case ProductType.Card:
                {
                    var cardData = Data.DB.CardDataRepository.GetCardData(this.Name);
                    return Data.DB.LocalizationDataRepository.TranslateText(cardData.currentAliasKey);
                }

                default:
                    return Name;
            }
        }

        public string GetDisplayNameWithCount()
        {
            string result = GetDisplayName();
            // Counts of 0 or 1 get no suffix, while a count of 3 gives "Name x3".
            if (Count > 1) result += " x" + Count;
            return result;
        }
        
        /// <summary>
        /// Matches the Comparison&lt;ProductData&gt; signature, for example for List.Sort, which
        /// gives no set order among equal ranks.
        /// </summary>
        public static int Comparision(ProductData a, ProductData b)
        {
            return a.GetSortOrder().CompareTo(b.GetSortOrder());
        }

        public int GetSortOrder()
        {
            int result = 0;

            if (Type == ProductType.Leader)
            {
                result = 1;
            }
            else if (Type == ProductType.RandomBox || Type == ProductType.CardPack)
            {
                result = 2;
            }
            else if (Type == ProductType.Card)
            {
                var cardData = Data.DB.CardDataRepository.GetCardData(this.Name);
                // With N rarity values, a card whose rarity Order is k ranks N - k + 2, so a
                // higher Order sorts earlier.
                result = EvtaRel.EnumImpl<EvtaRel.CardRarity>.Values.Count() - cardData.rarity.Order + 2;
            }
            else if (Type == ProductType.Title)
            {
                result = 8;
            }
            else if (Type == ProductType.Money)
            {
                // Money names follow a fixed order; the four mission and arena names share rank
                // 15, and unknown names fall to 19.
                switch (Name)
                {
                    case "Gem":
                        result = 9;
                        break;

                    case "LegendParticle":
                        result = 10;
                        break;

                    case "EpicParticle":
                        result = 11;
                        break;

                    case "RareParticle":
                        result = 12;
                        break;

                    case "UncommonParticle":
                        result = 13;
                        break;

                    case "CommonParticle":
                        result = 14;
                        break;

                    case "SpecialMission":
                    case "Operation":
                    case "Arena":
                    case "RChallenge":
                        result = 15;
                        break;
                    
                    case "InfinityEntranceTicket":
                        result = 16;
                        break;
                    
                    case "InstantCompleteTicket":
                        result = 17;
                        break;

                    case "Gold":
                        result = 18;
                        break;

                    default:
                        result = 19;
                        break;
                }
            }
            else if (Type == ProductType.Cash)
            {
                // CashGem and CashGold share ranks with Gem and Gold; any other cash name keeps 0
                // and sorts ahead of every other product.
                switch (Name)
                {
                    case "CashGem":
                        result = 9;
                        break;

                    case "CashGold":
                        result = 18;
                        break;
                }
            }
            else if (Type == ProductType.Exp)
            {
                result = 20;
            }
            else
            {
                // Any type not matched above ranks last at 21.
                result = 21;
            }

            return result;
        }
    }
}
