/*
 * Drives the Blitz Challenge screen. On registration, if the season window is open, it pushes a
 * history entry whose back action goes to the Laboratory, refreshes the ranking and then fills the
 * UI through BlitzChallengeUIController messages. InitializeScene sends the player's info, stores
 * one refresh action per tab (nearby, top, rating range), sets the tab toggles, loads the Blitz
 * deck, and finally re-reads season info to decide whether the start button is usable. A
 * RefreshCall runs the stored action for its index, so it only works after InitializeScene has
 * run.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel;
using ClientMV.UI.BlitzChallenge;
using ClientMV.Protocol;
using Melvezo;
using SELRINOR.Network;
using UnityEngine;
using System;
using DG.Tweening;
using Sirenix.Utilities;

namespace ClientMV
{
    public class BlitzChallengeSceneModule : Module
    {
        /// <summary>
        /// CurrentIndex selects a refresh action: 0 nearby, 1 top, 2 rating range.
        /// </summary>
        public class RefreshCall : MessageBase
        {
            public int CurrentIndex { get; set; }
        }

        [Injection] BlitzChallengeModule blitzChallengeModule = null;
        [Injection] DeckModule deckModule                     = null;
        [Injection] ServerDataModule serverDataModule         = null;

        public override void OnRegistered()
        {
            if (blitzChallengeModule == null) return;

            // The history entry is pushed right away, but the screen is filled only after the
            // asynchronous ranking read succeeds.
            if (blitzChallengeModule.IsAvailableTime())
            {
                blitzChallengeModule.ReadRanking(null, (_,__,___,____) =>
                {
                    InitializeScene();
                });

                new UI.UIHistoryModule.PushHistory()
                {
                    Name = "BlitzChallenge",
                    NameKey = "Text/UIHistory/UIHistoryData/Name/BlitzChallenge",
                    OnBack = () =>
                    {
                        new MVStateModule.SwitchToLaboratory().Dispatch(); 
                    }
                }.Dispatch();
            }
            else
            {
                // Outside the window nothing is pushed or initialised, and the refresh list stays
                // empty.
                Debug.LogError("BlitzChallenge season is not running");   
            }
        }

        /// <summary>
        /// Filled by InitializeScene in tab order. A RefreshCall that arrives while it is empty
        /// throws on the index.
        /// </summary>
        List<Action> refreshCall = new List<Action>();

        public override void OnUnregistering()
        {
            // Clears the deck card list when the screen is left.
            new ResetDeckCardList().Dispatch();
        }

        void InitializeScene()
        {
            if (blitzChallengeModule == null) return;
            
            // With no record for the current season, InitMyInfo is sent with default values.
            var myRecord = blitzChallengeModule.ReadMyInfo();
            if (myRecord == null)
            {
                new BlitzChallengeUIController.InitMyInfo()
                {
                    
                }.Dispatch();
            }
            else
            {
                var todaysWin = blitzChallengeModule.GetWinCount();
                new BlitzChallengeUIController.InitMyInfo()
                {
                    // Ranking cache values are preferred, with the stored record as fallback.
                    // PenaltyResetTime uses the season end, or Timestamp.LongTimeAgo when there is
                    // none.
                    Tier = blitzChallengeModule.MyTier ?? string.Empty,
                    Rank = blitzChallengeModule.MyRank ?? 0,
                    TotalUserCount = blitzChallengeModule.TotalUserCount ?? 0,
                    Win = myRecord.win,
                    TodayWin = todaysWin,
                    Lose = myRecord.lose,
                    Concede = myRecord.concede,
                    Score = blitzChallengeModule.MyScore ?? myRecord.tierScore,
                    PenaltyResetTime = blitzChallengeModule.LastSeason?.endTime ?? Timestamp.LongTimeAgo
                }.Dispatch();
            }

            // The nearby list and the top list are sent only when non-empty, so refreshing an
            // empty tab changes nothing.
            refreshCall.Add(() =>
            {
                if (blitzChallengeModule != null && blitzChallengeModule.Near.Count > 0)
                {
                    new BlitzChallengeUIController.InitRankerList()
                    {
                        Ranker = blitzChallengeModule.Near, 
                        IsNear = true,
                        UserName = serverDataModule.UserName,
                        UserCaches = blitzChallengeModule.UserCaches
                    }.Dispatch();
                }
            });
            
            refreshCall.Add(() =>
            {
                if (blitzChallengeModule != null  && blitzChallengeModule.Top.Count > 0)
                {
                    new BlitzChallengeUIController.InitRankerList()
                    {
                        Ranker = blitzChallengeModule.Top, 
                        IsNear = false,
                        UserName = serverDataModule.UserName,
                        UserCaches = blitzChallengeModule.UserCaches
                    }.Dispatch();
                }
            });
            
            refreshCall.Add(() =>
            {
                new BlitzChallengeUIController.InitRatingRangeList().Dispatch();
            });
            
            // Tabs 0 and 1 are enabled only when their ranker lists have entries; tab 2 is always
            // enabled.
            new BlitzChallengeUIController.SetScrollToggleStatus()
            {
                Index = 0,
                IsEnable = blitzChallengeModule.Near.Count > 0,
                MuteSound = true
            }.Dispatch();
            
            new BlitzChallengeUIController.SetScrollToggleStatus()
            {
                Index = 1,
                IsEnable = blitzChallengeModule.Top.Count > 0,
                MuteSound = true
            }.Dispatch();
            
            new BlitzChallengeUIController.SetScrollToggleStatus()
            {
                Index = 2,
                IsEnable = true,
                MuteSound = true
            }.Dispatch();

            // Opens on the nearby tab when it has entries and otherwise on the rating range tab;
            // the top tab is never the default.
            var defaultScrollToggle = 2;
            
            if (blitzChallengeModule.Near.Count > 0)
            {
                defaultScrollToggle = 0;
            }
            
            new BlitzChallengeUIController.InitScrollToggleIndex()
            {
                Index = defaultScrollToggle
            }.Dispatch();

            deckModule.InitCurrentDeck(DeckType.Default);
            // First() throws when the player has no Blitz deck.
            var deckInfo = deckModule.GetDeckInfoList(DeckType.Blitz).First();
            
            new BlitzChallengeUIController.InitializeDeck()
            {
                DeckInfo = deckInfo
            }.Dispatch();
            // Deck validity is checked before the season read. The start button is usable only
            // with a season that exists, is not Finishing, and a valid deck.
            var isValidDeck = DeckValidHelper.IsValid(deckInfo.Cards, DeckType.Blitz);
            blitzChallengeModule.ReadSeasonInfo((season, schedule) =>
            {
                new BlitzChallengeUIController.InitStartButton()
                {
                    Interactable = season != null && season.phase != SeasonPhase.Finishing && isValidDeck
                }.Dispatch();
            });
        }

        [Handler]
        void OnHandle(RefreshCall msg)
        {
            refreshCall[msg.CurrentIndex]();
        }

        [Handler]
        bool Handler(CardView.IsBlitzMode msg)
        {
            return true;
        }
    }

}
