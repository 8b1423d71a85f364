/*
 * Turns a server mail row and its parcel data into what the mail list shows: an ID, an expiry
 * time, the parsed rewards, the first reward's fields, and a title and description. The
 * constructor sets the rewards and the first-reward fields before it calls CheckMailAndSetText,
 * which reads them. That method prefers a custom message; failing that, it picks text by template
 * key when there is at least one reward, and its result becomes IsInMailBox. MakeDisplayName joins
 * the per-reward names from GetDisplayProductName, which also sets IsRandomBox when it meets a
 * random box.
 */
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using SELRINOR.Network;
using Newtonsoft.Json;
using DrasaBex;
using ClientMV.Protocol;
using static ClientMV.Data.DB;
using EvtaRel;

namespace ClientMV.UI
{
    /// <summary>
    /// One reward as a type string, a product name and a count; the type string is compared against
    /// or parsed into ProductType enum names by other code.
    /// </summary>
    [System.Serializable]
    public class MailRewardData
    {
        public string ProductType;
        public string ProductName;
        public int Count;
    }

    public class MailCardRewardData : MailRewardData
    {
        public string RandomName
        {
            get;
            set;
        }
    }

    public class MailUIData
    {
        /// <summary>
        /// Days added to the creation time when a row carries no expire time.
        /// </summary>
        private static readonly int MAIL_EXPIRE_DURATION = 30;

        public long ID { get; private set; }
        public Timestamp ExpireTime { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public bool IsInMailBox { get; private set; }
        /// <summary>
        /// Set only while a display name is being built, so it stays false for custom messages, for
        /// the two daily tier templates and for unknown templates.
        /// </summary>
        public bool IsRandomBox { get; private set; }
        /// <summary>
        /// The First* fields stay null and zero when the mail has no rewards.
        /// </summary>
        public string FirstProductType { get; private set; }
        public string FirstProductName { get; private set; }
        public int FirstProductCount { get; private set; }

        public List<MailRewardData> RewardData { get; private set; }

        public MailUIData(MailRow row, List<string[]> parcelDatas)
        {
            ID = row.RowId;

            var durationOfExpireDate = System.TimeSpan.FromDays(MAIL_EXPIRE_DURATION);
            var defaultExpireTime = row.creationTime + durationOfExpireDate;
            // An explicit expire time wins; otherwise a mail created on day 10 expires on day 40.
            ExpireTime = row.expireTime ?? defaultExpireTime;

            // The order of this list decides which reward counts as the first one below.
            var mailRewards = MailParser.ParseAndDistinct(parcelDatas);
            RewardData = mailRewards.ToList();

            var firstReward = RewardData.FirstOrDefault();
            if (firstReward != null)
            {
                FirstProductType = firstReward.ProductType;
                FirstProductName = firstReward.ProductName;
                FirstProductCount = firstReward.Count;
            }

            // Must come last, because it reads RewardData and FirstProductName and fills in Title
            // and Description.
            IsInMailBox = CheckMailAndSetText(row);
        }

        /// <summary>
        /// Returns true once text is set; when it returns false, Title and Description stay null.
        /// </summary>
        private bool CheckMailAndSetText(MailRow row)
        {
            if (row.customMsg.IsNullOrEmpty() == false)
            {
                var defaultTitle = LocalizationDataRepository.TranslateText("Text/Mail/Notice");
                // A null custom title falls back to the translated notice text, but an empty one
                // is kept as is.
                Title = row.customMsgTitle ?? defaultTitle;
                Description = row.customMsg;
                return true;
            }

            // Every case that calls MakeDisplayName sits behind this check, so it never receives
            // an empty reward list.
            if (RewardData.Count > 0)
            {
                var templateMessage = JsonConvert.DeserializeObject<MailTemplateMsg>(row.templateMsg);
                switch (templateMessage.TemplateKey)
                {
                    case "COUPON_REWARD":
                        var productName = MakeDisplayName();
                        var mailTitleOfCoupon = LocalizationDataRepository.TranslateText("Text/Mail/CouponMail_Title");
                        var mailDescriptionOfCoupon = LocalizationDataRepository.TranslateText("Text/Mail/CouponMail_Message");
                        Title = string.Format(mailTitleOfCoupon, productName);
                        Description = string.Format(mailDescriptionOfCoupon, productName);
                        return true;

                    case "SHOP_ITEM_PURCHASED":
                        var shopItemMessage = JsonConvert.DeserializeObject<MailTemplateMsg>(row.templateMsg);
                        // The itemName argument is a shop item key; its translated display name
                        // goes into both the title and the description.
                        var shopName = shopItemMessage.TemplateArgs["itemName"].ToString();
                        var purchasedItemName = LocalizationDataRepository.TranslateText(
                            ShopItemDataRepository.Get(shopName).DisplayNameKey);

                        var mailTitleOfShopItemPurchased = LocalizationDataRepository.TranslateText("Text/Mail/ShopMail_Title");
                        Title = string.Format(mailTitleOfShopItemPurchased, purchasedItemName);

                        var rewardItemName = MakeDisplayName();

                        // A lone currency reward uses the single message, which carries only the
                        // reward name; any other mix names both the purchased item and the
                        // rewards.
                        if (RewardData.Count == 1 && EvtaRel.EnumImpl<EvtaRel.MoneyType>.HasValue(FirstProductName))
                        {
                            var mailDescriptionOfShopItemPurchased = LocalizationDataRepository.TranslateText("Text/Mail/ShopMail_Message_Single");
                            Description = string.Format(mailDescriptionOfShopItemPurchased, rewardItemName);
                        }
                        else
                        {
                            var mailDescriptionOfShopItemPurchased = LocalizationDataRepository.TranslateText("Text/Mail/ShopMail_Message");
                            Description = string.Format(mailDescriptionOfShopItemPurchased, purchasedItemName, rewardItemName);
                        }
                        return true;

                    case "CHALLENGE_SEASON_REWARD":
                        var rankMessage = JsonConvert.DeserializeObject<MailTemplateMsg>(row.templateMsg);
                        var rankName = rankMessage.TemplateArgs["rankingName"].ToString();
                        var serverDataModule = Melvezo.GameSystem.FindModule<ServerDataModule>();
                        // Reads the user's own season record for the named ranking and shows its
                        // final rank along with the reward names.
                        var record = serverDataModule.User.ChallengeSeasonRecord.ReadByKey(rankName);
                        var challengeRewardName = MakeDisplayName();

                        var mailDescriptionOfChallengeRank = LocalizationDataRepository.TranslateText("Text/Mail/ChallengeMail_Message");
                        Title = LocalizationDataRepository.TranslateText("Text/Mail/ChallengeMail_Title");
                        Description = string.Format(mailDescriptionOfChallengeRank, record.finalRank, challengeRewardName);
                        return true;

                    case "DAILY_SUBSCRIPTION_REWARD":
                        var subscriptionName = MakeDisplayName();
                        var monthlyMailMessage = LocalizationDataRepository.TranslateText("Text/Mail/MonthlyPackage");
                        Title = LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/NotchSupport/ShopUI/ShopCategory/37BC4F99");
                        Description = string.Format(monthlyMailMessage, subscriptionName);
                        return true;

                    case "LEVEL_UP_SUBSCRIPTION_REWARD":
                        var templateMsg = JsonConvert.DeserializeObject<MailTemplateMsg>(row.templateMsg);
                        string subscriptionKey = templateMsg.TemplateArgs["subscriptionKey"].ToString();
                        string level = templateMsg.TemplateArgs["level"].ToString();
                        // Title comes from the first Package shop item that has a product named
                        // subscriptionKey; if none matches, Title stays null.
                        var packageList = ShopItemDataRepository.Data.Values.Where(x => x.ShopName == ShopType.Package);

                        foreach (var storeItem in packageList)
                        {
                            if (storeItem.ProductDatas.Exists(x => x.Name == subscriptionKey))
                            {
                                Title = LocalizationDataRepository.TranslateText(storeItem.DisplayNameKey);
                                break;
                            }
                        }

                        var levelUpRewardName = MakeDisplayName();
                        var levelUpMailMessage = LocalizationDataRepository.TranslateText("Text/Mail/LevelUpPacahge");
                        Description = string.Format(levelUpMailMessage, level, levelUpRewardName);
                        return true;

                    case "CHALLENGE_DAILY_REWARD":
                        var challengeMessage = JsonConvert.DeserializeObject<MailTemplateMsg>(row.templateMsg);
                        // The daily tier templates show only the league name for the tier argument
                        // and never build reward names.
                        var challengeTier = challengeMessage.TemplateArgs["tier"].ToString();
                        var challengeLeague = AdvancedArenaDataRepository.GetTierData(challengeTier);

                        Title = LocalizationDataRepository.TranslateText("Text/DailyReward/Challenge");
                        var challengeDesc = LocalizationDataRepository.TranslateText("Text/DailyReward/Challenge/Detail");
                        Description = string.Format(challengeDesc, challengeLeague.DisplayName);
                        return true;

                    case "RANKING_PVP_DAILY_REWARD":
                        var competitiveMessage = JsonConvert.DeserializeObject<MailTemplateMsg>(row.templateMsg);
                        var competitiveTier = competitiveMessage.TemplateArgs["tier"].ToString();
                        var competitiveLeague = CompetitiveArenaDataRepository.Find(competitiveTier);

                        Title = LocalizationDataRepository.TranslateText("Text/DailyReward/CompetitiveArena");
                        var competitiveDesc = LocalizationDataRepository.TranslateText("Text/DailyReward/CompetitiveArena/Detail");
                        Description = string.Format(competitiveDesc, competitiveLeague.DisplayName);
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks run in order: card or leader alias, initial deck, random box, shop item, personal
        /// chest key, a Text/Reward/ entry, and finally the raw product name. A type whose lookup
        /// finds nothing falls through to the later checks.
        /// </summary>
        private string GetDisplayProductName(MailRewardData rewardData)
        {
            string productType = rewardData.ProductType;
            string productName = rewardData.ProductName;
            int productCount = rewardData.Count;

            if (productType == ProductType.Card.ToString()
                || productType == ProductType.Leader.ToString())
            {
                var cardKey = CardDataRepository.GetCardData(productName).currentAliasKey;
                return LocalizationDataRepository.TranslateText(cardKey);
            }

            if (productType == ProductType.Deck.ToString())
            {
                var initialDeck = ClientMV.Data.DB.InitialDeckDataRepository.Get(productName);
                if (initialDeck != null)
                {
                    var deckName = initialDeck.DisplayNameKey;
                    return LocalizationDataRepository.TranslateText(deckName);
                }
            }

            if (productType == ProductType.RandomBox.ToString())
            {
                // Set before the lookup, so the mail counts as a random box even when no box data
                // is found.
                IsRandomBox = true;
                var randomBoxRewardData = RandomBoxDataRepository.GetRandomBoxData(productName);
                if (randomBoxRewardData != null)
                {
                    var boxDeckName = randomBoxRewardData.DisplayNameKey;
                    return $"{LocalizationDataRepository.TranslateText(boxDeckName)}x{productCount}";
                }
            }

            if (productType == ProductType.CardPack.ToString()
                || productType == ProductType.Subscription.ToString()
                || productType == ProductType.Package.ToString())
            {
                var shopItemData = ShopItemDataRepository.Get(productName);
                if (shopItemData != null)
                {
                    var productDisplayName = shopItemData.DisplayNameKey;
                    return LocalizationDataRepository.TranslateText(productDisplayName);
                }
            }

            var personalChestRewardData = RandomBoxDataRepository.GetPersonalChestKeyData(productName);
            if (personalChestRewardData != null)
            {
                return $"{LocalizationDataRepository.TranslateText(personalChestRewardData.NameLocalKey)}x{productCount}";
            }

            // For a product P with count 100, the key Text/Reward/P is looked up, and if it exists
            // the result is its text followed by x100.
            var exceptionKey = $"Text/Reward/{productName}";
            if (LocalizationDataRepository.Contains(exceptionKey))
            {
                return $"{LocalizationDataRepository.TranslateText(exceptionKey)}x{productCount}";
            }

            return productName;
        }

        /// <summary>
        /// Example: names A, B and C become "A, ", "B, " and "C, "; the last is cut at its first
        /// comma to "C", giving "[ A, B, C ]". A last name that itself holds a comma keeps only the
        /// part before it.
        /// </summary>
        private string MakeDisplayName()
        {
            var displayNameList = RewardData.Select(x => GetDisplayProductName(x));
            var displayName = displayNameList.Select(x => x + ", ").ToArray();

            var lastIndex = displayName.Length - 1;
            displayName[lastIndex] = displayName[lastIndex].Split(',').First();

            var fullName = "[ " + string.Concat(displayName) + " ]";
            return fullName;
        }
    }
}
