/*
 * Turns a reward's type, name and optional image key into a visual by choosing a state on a
 * StateSelector_V3 and, for some types, filling a card view or an icon sprite. The ProductData and
 * ProductType overloads convert to strings and delegate to SetData(string, string, string), where
 * each type takes its own path. Cards and leaders look up card data, random boxes and card packs
 * pick a sprite or a rarity state, and money and cash map their name to a state. Any other type
 * uses its own name as the state.
 */
using ClientMV.Data;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using ClientMV.UI.StateSelector;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class RewardIcon : MVUIPartBehaviour
    {
        [SceneObject("./")]
        private StateSelector_V3 selector;

        [SceneObject("./IconImage")]
        private Image iconImage;

        [SceneObject("./CARD_Compact_RT")]
        private CardView cardView;

        [SceneObject("./CARD_Leader_Compact")]
        private CardView leaderCardView;

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Sets the state only and touches no card view or sprite. A false return from Set means no
        /// state has that name, and it is logged.
        /// </summary>
        public void SetData(string type)
        {
            var setResult = this.selector.Set(type);
            if (!setResult)
            {
                Debug.LogWarning("RewardIcon에 알맞는 상태선택기가 없습니다. RewardType:"  + type);
            }
        }

        public void SetData(ProductData data)
        {
            SetData(data.Type.ToString(), data.Name, data.Image);
        }

        public void SetData(ProductType type, string name, string image = null)
        {
            SetData(type.ToString(), name, image);
        }

        public void SetData(string type, string name, string image = null)
        {
            switch (type)
            {
                case "Card":
                    // Card and leader icons always show level 1. A name with no card data keeps
                    // the chosen state, leaves the card view unchanged and logs a warning.
                    selector.Set(type);
                    var cardData = CardDataRepository.GetCardData(name);
                    if (cardData != null)
                    {
                        cardView.Set(cardData, 1);
                    }
                    else
                    {
                        Debug.LogWarning("CardData가 없습니다. cardname: " + name);
                    }
                    break;
                case "Leader":
                    selector.Set(type);
                    var leaderCardData = CardDataRepository.GetCardData(name);
                    if (leaderCardData != null)
                    {
                        leaderCardView.Set(leaderCardData, 1);
                    }
                    else
                    {
                        Debug.LogWarning("CardData가 없습니다. cardname: " + name);
                    }
                    break;
                case "RandomBox":
                case "CardPack":
                    var randomBoxData = RandomBoxDataRepository.GetRandomBoxData(name);
                    // The repository's image takes priority. The image argument is used only when
                    // no random box data exists for the name.
                    var spriteKey = randomBoxData == null ? image : randomBoxData.Image;
                    if (spriteKey.IsNullOrEmpty())
                    {
                        // Without a sprite key the state comes from case-sensitive substrings of
                        // the name, checked in this order. A name containing Card and Rare maps to
                        // RareRandomCard. A name without Card, or with Card but none of the rarity
                        // words, maps to RandomCard.
                        if (name.Contains("Card"))
                        {
                            if (name.Contains("Common"))
                            {
                                selector.Set("CommonRandomCard");
                            }
                            else if (name.Contains("Uncommon"))
                            {
                                selector.Set("UncommonRandomCard");
                            }
                            else if (name.Contains("Rare"))
                            {
                                selector.Set("RareRandomCard");
                            }
                            else if (name.Contains("Epic"))
                            {
                                selector.Set("EpicRandomCard");
                            }
                            else
                            {
                                selector.Set("RandomCard");
                            }
                        }
                        else
                        {
                            selector.Set("RandomCard");
                        }
                    }
                    else
                    {
                        selector.Set("RandomBox");
                        // SetNativeSize resizes the image to the loaded sprite's pixel size, so
                        // the layout depends on the asset's dimensions.
                        iconImage.sprite = BundleResources.Load<Sprite>(spriteKey);
                        iconImage.SetNativeSize();
                    }
                    break;
                case "Money":
                    // A name with personal chest key data shows that key's icon state. Otherwise
                    // the name itself is used as the state, so currency names must match state
                    // names.
                    var personalChestData = RandomBoxDataRepository.GetPersonalChestKeyData(name);
                    if (personalChestData != null)
                    {
                        selector.Set(personalChestData.KeyIcon);
                    }
                    else
                    {
                        selector.Set(name);
                    }
                    break;
                case "Exp":
                    selector.Set("Exp");
                    break;
                case "Cash":
                    // Strips every occurrence of Cash from the name, so Cash100 selects the state
                    // 100.
                    selector.Set(name.Replace("Cash", string.Empty));
                    break;
                default:
                    // Unlike the named cases, this fallback checks the result and logs when no
                    // state matches.
                    var result = selector.Set(type);
                    if (!result)
                    {
                        Debug.LogWarning("RewardIcon에 알맞는 상태선택기가 없습니다. ProductType:" + type);
                    }
                    break;
            }
        }
    }
}
