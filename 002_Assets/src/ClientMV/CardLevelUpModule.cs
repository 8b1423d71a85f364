/*
 * Handles card level-up requests by calling the card module's LevelUp and then updating the UI,
 * and also answers whether a card can be upgraded right now. The standard request captures the
 * player's level and experience before the call. On success it plays a level-up presentation,
 * broadcasts the new level and then shows the card's detail view. The custom request skips the
 * presentation and passes the reward exp to callbacks supplied by the caller. Both request paths
 * lock popup closing through the back-button message while the server call is pending, and release
 * the lock in both the success and the failure callback.
 */
using System;
using Melvezo;
using SELRINOR.Network;
using ClientMV.Data;
using ClientMV.UI;
using ClientMV.UI.Modal;
using ClientMV.UI.DeckEditor;
using static ClientMV.UI.DeckEditor.DeckEditorMessage;
using Melvezo.Core;
using ClientMV.Sound;
using EvtaRel;
using ClientMV.UI.StateSelector;
using UnityEngine;

namespace ClientMV
{
    using static ClientMV.Data.DB;
    public class CardLevelUpModule : Module
    {
        /// <summary>
        /// Looked up on the first level-up presentation and reused after that; it is read only
        /// inside the completion callback, to choose which popup to open.
        /// </summary>
        private MVStateModule mvStateModule;

        public CardLevelUpModule()
        {
        }

        /// <summary>
        /// The player's level and experience are captured before LevelUp is called, so the
        /// presentation gets the values as they stood when the request was made.
        /// </summary>
        [Handler]
        private void OnRequestCardLevelUp(RequestCardLevelUp msg)
        {
            // Locks popup closing until one of the two LevelUp callbacks below releases it.
            new UIHistoryModule.SetBackButton
            {
                LockPopupClose = true
            }.Dispatch();

            var levDat = LevelTableData.GetLevelTableData();
            UserLevelDataModule userLevel = GameSystem.FindModule<UserLevelDataModule>();

            int beforeUserLevel = userLevel.Level;
            int beforeUserValue = 0;

            // At the maximum user level, the starting value comes from the "ExtraExp" progress row
            // instead of Exp; when that row is absent the starting value is 0.
            if (beforeUserLevel == levDat.MaxUserLevel)
            {
                int maxExpValue = 0;
                ServerDataModule serverDataModule = GameSystem.FindModule<ServerDataModule>();
                var extraExpRow = serverDataModule.User.ProgressRewardRow.ReadByKey("ExtraExp");
                if (extraExpRow != null)
                {
                    maxExpValue = extraExpRow.progress;
                }
                else maxExpValue = 0;

                beforeUserValue = maxExpValue;
            }
            else
            {
                beforeUserValue = userLevel.Exp;
            }


            // The starting level comes from the message, which CardLevelUpPopup fills with the
            // card's current level. afterLevel is read back from the card module only after the
            // server confirms.
            int beforeLevel = msg.Level;
            CardModule cardModule = GameSystem.FindModule<CardModule>();
            cardModule.LevelUp(msg.CardName,
            rewardExp =>
            {
                // On success the steps run in this order: start the presentation, release the
                // close lock, then broadcast UpdateCardLevel with the level that was read back.
                int afterLevel = cardModule.GetCard(msg.CardName).level;
                LoadLevelUp(msg.CardName, beforeLevel, afterLevel, beforeUserLevel, beforeUserValue, rewardExp);
                new UIHistoryModule.SetBackButton
                {
                    LockPopupClose = false
                }.Dispatch();

                new UpdateCardLevel
                {
                    CardName = msg.CardName,
                    Level = afterLevel
                }.Dispatch();
                
            },
            () =>
            {
                // On failure the lock is only released; no level, presentation or popup changes.
                Debug.Log("Level up has been failed by server");
                new UIHistoryModule.SetBackButton
                {
                    LockPopupClose = false
                }.Dispatch();
            });
        }

        /// <summary>
        /// Makes the same server call with the same lock handling as the standard request, but
        /// takes no snapshots and plays no presentation. The reward exp goes to OnSuccess and a
        /// failure goes to OnFailure, each called only if it is set.
        /// </summary>
        [Handler]
        private void OnRequestCustomCardLevelUp(RequestCustomCardLevelUp msg)
        {
            new UIHistoryModule.SetBackButton
            {
                LockPopupClose = true
            }.Dispatch();

            CardModule cardModule = GameSystem.FindModule<CardModule>();
            cardModule.LevelUp(msg.CardName,
                                (rewardExp) =>
                                {
                                    new UIHistoryModule.SetBackButton
                                    {
                                        LockPopupClose = false
                                    }.Dispatch();

                                    // 여기선 레벨업 연출 없음.

                                    if (msg.OnSuccess != null)
                                        msg.OnSuccess(rewardExp);
                                },
                                () =>
                                {
                                    Debug.Log("Level up has been failed by server");
                                    new UIHistoryModule.SetBackButton
                                    {
                                        LockPopupClose = false
                                    }.Dispatch();

                                    if (msg.OnFailure != null)
                                        msg.OnFailure();
                                });
        }

        private void LoadLevelUp(string cardName, int beforeLevel, int afterLevel, int beforeUserLevel, int beforeUserValue, int rewardExp)
        {
            // Resolved here on first use, because the completion callback below reads its current
            // state.
            if (mvStateModule == null)
            {
                mvStateModule = GameSystem.FindModule<MVStateModule>();
            }
            Action OnCompleteLevelUp = () =>
            {
                // When the presentation finishes in the deck editor, the deck editor refreshes the
                // card and opens its detail popup. Anywhere else, a generic detail popup opens
                // with the card at afterLevel. In both cases the menu playlist resumes.
                if (mvStateModule.CurrentState == MVStateModule.State.DeckEditor)
                {
                    new UpdateCardAndOpenDetailPopup
                    {
                        CardName = cardName
                    }.Dispatch();
                }
                else
                {
                    new ModalModule.OpenDetailCardPopup
                    {
                        CardInfo = new CardInfo(cardName, afterLevel)
                    }.Dispatch();
                }

                SoundModule.ReturnToMenuPlaylist();
            };

            new Presentation.ShowCardLevelUp
            {
                CardName = cardName,
                BeforeLevel = beforeLevel,
                AfterLevel = afterLevel,
                OnComplete = OnCompleteLevelUp,
                BeforeUserLevel = beforeUserLevel,
                BeforeUserValue = beforeUserValue,
                RewardExp = rewardExp
            }.Dispatch();
        }

        /// <summary>
        /// Returns true only when all of these hold: the gold query succeeds, the card has a stored
        /// row (it is owned), the copy requirement is met directly or with particles, gold covers
        /// the cost, and the card is not at maxCardLevel. A card with no stored row is looked up as
        /// level 1, but the method still returns false for it.
        /// </summary>
        public static bool IsUpgradable(string cardName)
        {
            var getGoldMoneyQuery = new MoneyModule.GetMoneyQuery(MoneyType.Gold.RawValue);
            if (getGoldMoneyQuery.Query())
            {
                CardModule cardModule = GameSystem.FindModule<CardModule>();

                EvtaRel.Data.CardData cardData = CardDataRepository.GetCardData(cardName);
                ClientMV.Protocol.CardRow storedCardData = cardModule.GetCard(cardName);
                int cardLevel = storedCardData == null ? 1 : storedCardData.level;

                int requiredCount = CardLevelUpRepository.GetRequiredCount(cardData.rarity, cardLevel);

                if (storedCardData != null)
                {
                    bool isCountMet = false;
                    // With a requiredCount of zero or less, isCountMet stays false, so the method
                    // returns false.
                    if (requiredCount > 0)
                    {
                        isCountMet = (storedCardData.extra >= requiredCount);
                        if (false == isCountMet)
                        {
                            // Missing copies can be paid for in the rarity's particle currency.
                            // Example: requiredCount 10, extra 7 and RatioOfExtraToParticle 5 give
                            // a shortCount of 3 and 15 particles needed. If the particle query
                            // fails, the count stays unmet.
                            var cardRarityData = CardRarityDataRepository.Data[cardData.rarity];
                            var particleMoneyQuery = new MoneyModule.GetMoneyQuery(cardRarityData.ParticleName);
                            if (particleMoneyQuery.Query())
                            {
                                int haveParticle = particleMoneyQuery.Money;
                                int shortCount = requiredCount - storedCardData.extra;
                                int requiredParticle = shortCount * cardRarityData.RatioOfExtraToParticle;
                                isCountMet = haveParticle >= requiredParticle;
                            }
                        }
                    }

                    //필요골드
                    int requiredGold = CardLevelUpRepository.GetRequiredGold(cardData.rarity, cardLevel);
                    bool isGoldEnough = getGoldMoneyQuery.Money >= requiredGold;

                    // Only exact equality with maxCardLevel counts as maxed.
                    bool isMaxLevel = (cardData.maxCardLevel == cardLevel);

                    return isCountMet && isGoldEnough && !isMaxLevel;
                }
            }

            return false;
        }

        /// <summary>
        /// Dispatched by CardLevelUpPopup; Level is the card level before the upgrade.
        /// </summary>
        public class RequestCardLevelUp : Melvezo.MessageBase
        {
            public string CardName;
            public int Level;
        }

        /// <summary>
        /// Sent after a successful standard level-up, carrying the level read back from the card
        /// module.
        /// </summary>
        public class UpdateCardLevel : Melvezo.MessageBase
        {
            public string CardName;
            public int Level;
        }

        // 덱에디터 카드 연출 없는 레벨업 요청
        public class RequestCustomCardLevelUp : Melvezo.MessageBase 
        {
            public string CardName;
            public int Level;
            /// <summary>
            /// Receives the reward exp passed to the LevelUp success callback.
            /// </summary>
            public System.Action<int> OnSuccess;
            public System.Action OnFailure;
        }

    }

}
