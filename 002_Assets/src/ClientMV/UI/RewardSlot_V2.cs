/*
 * Renders a reward as a state on a StateSelector_V3, a card or leader card view, an optional title
 * and a +count label. The ProductData and ProductType overloads convert to strings and delegate to
 * SetData(string, string, int, string). That method first records ProductType and ProductName for
 * RewardSlotButton to read, then takes a type-specific path. For every type it ends by writing the
 * count. The one-argument SetData only switches the state.
 */
using ClientMV.Data;
using Melvezo;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using ClientMV.UI.StateSelector;
using CardModule = ClientMV.CardModule;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class RewardSlot_V2 : MVUIPartBehaviour
    {
        [SceneObject("./")]
        private StateSelector_V3 selector;

        [SceneObject("./TitleText")]
        private Text titleText;

        [SceneObject("./CARD_Compact_RT")]
        private CardView cardView;

        [SceneObject("./CARD_Leader_Compact")]
        private CardView leaderCardView;

        [SceneObject("./CountText")]
        private Text countText;

        public string ProductType { get; private set; }
        public string ProductName { get; private set; }

        /// <summary>
        /// Changes only the visual state. ProductType, ProductName and the count text keep their
        /// previous values.
        /// </summary>
        public void SetData(string type)
        {
            var setResult = this.selector.Set(type);
            if (!setResult)
            {
                Debug.LogWarning("RewardIcon에 알맞는 상태선택기가 없습니다. Type: " + type);
            }
        }

        public void SetData(ProductData data)
        {
            SetData(data.Type.ToString(), data.Name, data.Count, data.Image);
        }

        public void SetData(ProductType type, string name, int count, string image = null)
        {
            SetData(type.ToString(), name, count, image);
        }

        public void SetData(string type, string name, int count, string image = null)
        {
            // Recorded before the switch, so they are set even when a lookup below fails.
            this.ProductType = type;
            this.ProductName = name;

            switch (type)
            {
                case "Card":
                    this.selector.Set(type);
                    var cardData = CardDataRepository.GetCardData(name);
                    if (cardData != null)
                    {
                        // Unlike leaders, a card shows the level from a GetCardLevel query for
                        // that card name. The query is run and its Level read right away, before
                        // the view is set.
                        var getCardLevel = new CardModule.GetCardLevel();
                        getCardLevel.CardName = cardData.name;
                        getCardLevel.Query();
                        this.cardView.Set(cardData, getCardLevel.Level);
                    }
                    else
                    {
                        Debug.LogWarning("CardData가 없습니다. cardname: " + name);
                    }
                    break;
                case "Leader":
                    this.selector.Set(type);
                    var leaderCardData = CardDataRepository.GetCardData(name);
                    if (leaderCardData != null)
                    {
                        this.leaderCardView.Set(leaderCardData, 1);
                    }
                    else
                    {
                        Debug.LogWarning("CardData가 없습니다. cardname: " + name);
                    }
                    break;
                case "RandomBox": // Chest
                case "CardPack":
                    // Chests and packs choose their state from name substrings only; the image
                    // argument is not used. Example: a name containing Card and Epic but not
                    // Common, Uncommon or Rare selects EpicRandomCard.
                    if (name.Contains("Card"))
                    {
                        if (name.Contains("Common"))
                        {
                            this.selector.Set("CommonRandomCard");
                        }
                        else if (name.Contains("Uncommon"))
                        {
                            this.selector.Set("UncommonRandomCard");
                        }
                        else if (name.Contains("Rare"))
                        {
                            this.selector.Set("RareRandomCard");
                        }
                        else if (name.Contains("Epic"))
                        {
                            this.selector.Set("EpicRandomCard");
                        }
                        else
                        {
                            this.selector.Set("RandomCard");
                        }
                    }
                    else
                    {
                        this.selector.Set("RandomCard");
                    }
                    break;
                case "Money":
                    var personalChestData = RandomBoxDataRepository.GetPersonalChestKeyData(name);
                    // With personal chest key data, the slot also sets its title from the key's
                    // localization key. Otherwise the name itself is used as the state and the
                    // title is left as it was.
                    if (personalChestData != null)
                    {
                        this.selector.Set(personalChestData.KeyIcon);
                        this.titleText.SetTextTranslator(personalChestData.NameLocalKey);
                    }
                    else
                    {
                        this.selector.Set(name);
                    }
                    break;
                case "Exp":
                    this.selector.Set("Exp");
                    break;
                case "Cash":
                    // Removes every Cash substring, so Cash50 selects the state 50.
                    this.selector.Set(name.Replace("Cash", string.Empty));
                    break;
                default:
                    var result = this.selector.Set(type);
                    if (!result)
                    {
                        Debug.LogWarning("RewardIcon에 알맞는 상태선택기가 없습니다. ProductType:" + type);
                    }
                    break;
            }
            // Applies to every type, including failed lookups: a count of 3 shows +3, and 0 shows
            // +0.
            this.countText.text = $"+{count}";
        }
    }
}
