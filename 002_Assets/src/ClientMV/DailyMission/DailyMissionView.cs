/*
 * Fills one daily mission row with its title, a description, reward icons with counts, a
 * percentage and a status. The description's format arguments depend on the objective type. The
 * StatusSelector in the children gets "After" once the count reaches the objective and "Before"
 * otherwise, and "Disable" overrides both for a mission marked done. Unfinished rows wire the move
 * button to dispatch MoveToMissionObjective, while finished but unclaimed rows wire the reward
 * button to dispatch OpenMissionRewards; both carry the mission name.
 */
namespace ClientMV.DailyMission
{
    using EvtaRel;
    using EvtaRel.Data;
    using ClientMV.Data;
    using ClientMV.Sound;
    using ClientMV.UI;
    using UnityEngine;
    using UnityEngine.UI;
    
    internal class DailyMissionView : MonoBehaviour
    {
        [SerializeField]
        Text TitleText;

        [SerializeField]
        Text ContentText;

        [SerializeField]
        Text StateText;

        [SerializeField]
        GameObject RewardGroup;

        [SerializeField]
        GameObject MoveGroup;

        /// <summary>
        /// Gold
        /// </summary>
        [SerializeField]
        GameObject RewardGold;

        /// <summary>
        /// Card, RandomBox
        /// </summary>
        [SerializeField]
        GameObject RewardCard;

        /// <summary>
        /// Gem
        /// </summary>
        [SerializeField]
        GameObject RewardGem;


        /// <summary>
        /// Special Mission Point
        /// </summary>
        [SerializeField]
        GameObject RewardSpecialMission;

        /// <summary>
        /// Operation Point
        /// </summary>
        [SerializeField]
        GameObject RewardOperation;

        /// <summary>
        /// Story Point
        /// </summary>
        [SerializeField]
        GameObject RewardOriginalStory;

        /// <summary>
        /// PVP Point
        /// </summary>
        [SerializeField]
        GameObject RewardRankPVP;

        /// <summary>
        /// Exp
        /// </summary>
        [SerializeField]
        GameObject RewardExp;

        /// <summary>
        /// InstantCompleteTicket
        /// </summary>
        [SerializeField]
        GameObject RewardInstantCompleteTicket;

        /// <summary>
        /// Leader
        /// </summary>
        [SerializeField]
        GameObject RewardLeader;

        /// <summary>
        /// Receives the progress percentage.
        /// </summary>
        [SerializeField]
        Text precentText;

        /// <summary>
        /// Listeners are added, not replaced, so each call on the same view adds another handler to
        /// the button it wires.
        /// </summary>
        public void Initialize(DailyMissionData data)
        {
            TextTranslatorEx.SetTextTranslator(TitleText, data.titleKey);
            string descKey = DB.MissionObjectiveDataRepository.GetObjectiveDescKey(data.objectiveType);
            
            // Each objective type fills the translated description with different arguments; the
            // default case passes only the objective count.
            switch (data.objectiveType)
            {
                case DailyMissionObjectiveType.AcquireCardAlignment:
                    TextTranslatorEx.SetTextTranslator(ContentText, descKey, data.cardAlignment, data.objectiveCount);
                    break;
                case DailyMissionObjectiveType.AcquireCardName:
                    TextTranslatorEx.SetTextTranslator(ContentText, descKey, data.cardName, data.objectiveCount);
                    break;
                case DailyMissionObjectiveType.AcquireCardRarity:
                    TextTranslatorEx.SetTextTranslator(ContentText, descKey, data.cardRarity, data.objectiveCount);
                    break;
                case DailyMissionObjectiveType.AcquireCardType:
                    TextTranslatorEx.SetTextTranslator(ContentText, descKey, data.cardType, data.objectiveCount);
                    break;
                case DailyMissionObjectiveType.GetCardLevel:
                    TextTranslatorEx.SetTextTranslator(ContentText, descKey, data.cardRarity, data.objectiveCount);
                    break;
                case DailyMissionObjectiveType.BuyProductName:
                    string productName = string.Empty;
                    var shopData = DB.ShopItemDataRepository.GetByProductName(data.productName);
                    // An unknown product clears the description. A product type other than Deck or
                    // RandomBox still formats with an empty product name.
                    if (shopData == null)
                    {
                        TextTranslatorEx.SetTextTranslator(ContentText, string.Empty);
                    }
                    else
                    {
                        if (shopData.ProductType == Protocol.ProductType.Deck)
                            productName = DB.LocalizationDataRepository.TranslateText(DB.InitialDeckDataRepository.Get(shopData.ProductName).DisplayNameKey);
                        else if (shopData.ProductType == Protocol.ProductType.RandomBox)
                            productName = DB.LocalizationDataRepository.TranslateText(DB.RandomBoxDataRepository.GetRandomBoxData(shopData.ProductName).DisplayNameKey);
                        TextTranslatorEx.SetTextTranslator(ContentText, descKey, productName, data.objectiveCount);
                    }
                    break;
                case DailyMissionObjectiveType.CheckAttendance:
                    TextTranslatorEx.SetTextTranslator(ContentText, descKey);
                    break;
                case DailyMissionObjectiveType.ClearCampaign:
                    // data.chapter holds a stage ID; it gives both the stage record and its
                    // chapter number, and the stage's Number is shown beside the chapter.
                    var campaignData = DB.CampaignStageDataManager.stageDataTable[data.chapter];
                    var chapter = DB.CampaignStageDataManager.GetChapterNumByStageID(data.chapter);
                    TextTranslatorEx.SetTextTranslator(ContentText, descKey, chapter, campaignData.Number);
                    break;
                case DailyMissionObjectiveType.LevelUp:
                    TextTranslatorEx.SetTextTranslator(ContentText, descKey, data.objectiveLevel);
                    break;
                default:
                    TextTranslatorEx.SetTextTranslator(ContentText, descKey, data.objectiveCount);
                    break;
            }
            
            var rewardData = DB.RewardDataRepository.GetRewardData(data.rewardName);
            ShowRewards(rewardData);
            // 미션 진행 상황 표시
            // 진행률
            int progress = (int)((data.currentCount / (float)data.objectiveCount) * 100);            
            progress = Mathf.Min(progress, 100);
            precentText.text = string.Format("{0}%", progress);


            StatusSelector statusSelector = this.GetComponentInChildren<StatusSelector>();
            // 미션 완료, 자동완료 가능
            if (data.currentCount >= data.objectiveCount)
            {
                statusSelector.SetStatus("After");
                
                // Only unclaimed missions get the claim handler, so a done mission's reward button
                // dispatches nothing.
                if(!data.isDone)
                    RewardGroup.GetComponentInChildren<Button>().onClick.AddListener(() =>
                    {//버튼 클릭시 미션 보상 팝업 프로토콜 전송
                        OpenMissionRewards rewards = new OpenMissionRewards();
                        rewards.Name = data.name;
                        rewards.Dispatch();

                        SoundModule.PlayUISound(UISound.Click, RewardGroup.gameObject);
                    });
            }
            // 미션 미완료, 조건 확인 가능
            else
            {
                statusSelector.SetStatus("Before");
                MoveGroup.GetComponentInChildren<Button>().onClick.AddListener(() =>
                {//버튼 클릭시 미션 이동 프로토콜 전송                    
                    MoveToMissionObjective move = new MoveToMissionObjective();
                    move.Name = data.name;
                    move.Dispatch();

                    SoundModule.PlayUISound(UISound.Click, MoveGroup.gameObject);
                });

                // The count text is set only on unfinished rows.
                StateText.text = string.Format("{0}/{1}", data.currentCount, data.objectiveCount);
            }

            // Runs last, so "Disable" replaces the status set above.
            if(data.isDone)
            {
                statusSelector.SetStatus("Disable");
            }
        }

        /// <summary>
        /// A count of zero or less hides the group. Otherwise the group is shown and every Text
        /// under it gets the count.
        /// </summary>
        void SetRewardTexts(GameObject group, int count)
        {
            if(count > 0)
            {
                group.SetActive(true);
                var texts = group.GetComponentsInChildren<Text>();
                foreach(var text in texts)
                {
                    text.text = count.ToString();
                }
            }
            else
            {
                group.SetActive(false);
            }
        }

        /// <summary>
        /// Every reward group is set to shown or hidden on each call, so a reused view keeps no
        /// icons from earlier data.
        /// </summary>
        public void ShowRewards(RewardData data)
        {
            SetRewardTexts(RewardGold, data.RewardGold);
            SetRewardTexts(RewardGem, data.RewardGem);
            SetRewardTexts(RewardExp, data.RewardExp);
            SetRewardTexts(RewardInstantCompleteTicket, data.RewardInstantCompleteTicket);
            SetRewardTexts(RewardOriginalStory, 0);
            SetRewardTexts(RewardRankPVP, 0);

            // MoneyType picks which point icon shows RewardPoint. "OriginalStory", "RankPVP" and
            // unknown types fall through and hide both point icons.
            switch(data.MoneyType)
            {
                case "SpecialMission":
                    SetRewardTexts(RewardSpecialMission, data.RewardPoint);
                    SetRewardTexts(RewardOperation, 0);
                    break;
                case "Operation":
                    SetRewardTexts(RewardOperation, data.RewardPoint);
                    SetRewardTexts(RewardSpecialMission, 0);
                    break;
                case "OriginalStory": // 스토리 포인트                    
                case "RankPVP": // PVP 포인트
                default:
                    SetRewardTexts(RewardSpecialMission, 0);
                    SetRewardTexts(RewardOperation, 0);
                    break;
            }            

            // Card and RandomBox share one icon, Leader has its own, and any other basic reward
            // type hides both.
            if(data.BasicRewardType1 == RewardType.Card.ToString() ||
                data.BasicRewardType1 == RewardType.RandomBox.ToString())
            {
                SetRewardTexts(RewardCard, data.BasicRewardCount1);
            }
            else
            {
                SetRewardTexts(RewardCard, 0);
            }

            if(data.BasicRewardType1 == RewardType.Leader.ToString())
            {
                SetRewardTexts(RewardLeader, data.BasicRewardCount1);
            }
            else
            {
                SetRewardTexts(RewardLeader, 0);
            }
        }
    }
}
