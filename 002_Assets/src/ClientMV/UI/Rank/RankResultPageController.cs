/*
 * Shows the result screen after a ranking PVP duel. The constructor stores the outcome, duel
 * parameters and reward data. OnRegistered prepares the reward presentation, then builds a
 * RankResultUIData from the room info and the season record and hands it to RankResultUI. A chore
 * then plays the rank gauge, fades the rank state out and the rewards in, and starts the reward
 * presentation. RankResultUIData is the plain carrier for the values the result UI displays.
 */
namespace ClientMV.UI.Rank
{
    using SELRINOR.Network;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using ClientMV.CardGetScene;
    using ClientMV.Data;
    using ClientMV.DuelScene;
    using ClientMV.Protocol;
    using ClientMV.UI;
    using ClientMV.UI.Rank;
    using static ClientMV.UI.PVP.ResultView;
    using EvtaRel;
    using EvtaRel.Duel;
    using Melvezo;
    using DG.Tweening;

    public class RankResultPageController : Module
    {
        [Injection]
        private ServerDataModule serverData;

        [Injection]
        private CardGetModule cardGetModule;

        [Injection]
        private PlayRewardModule playReward;

        [SceneObject("RankResultUI")]
        private RankResultUI rankResultUI;

        [SceneObject("RankState")]
        private RankStateContainer rankStateUI;

        [SceneObject("Rewards")]
        private CanvasGroup rewards;

        /// <summary>
        /// Length in seconds of both fades and of the wait before the reward presentation starts.
        /// </summary>
        [SerializeField]
        private float changeDuration = 0.2f;

        private bool isWin;
        private int myRank;
        private PlayerNo myPlayerNo;
        
        private RankingPVPDuelSceneParameter dsParam;
        private TimeSpan elapsedTime;
        private Dictionary<string, int> rewardCards;
        private Dictionary<string, int> newRewardCards;
        private RewardData reward;
        private ShowResultView pvpData;

        public RankResultPageController(
            bool isWin,
            int myRank,
            PlayerNo myPlayerNo,
            RankingPVPDuelSceneParameter dsParam,
            TimeSpan elapsedTime,
            Dictionary<string, int> rewardCards,
            Dictionary<string, int> newRewardCards,
            RewardData reward,
            ShowResultView pvpData)
        {
            this.isWin = isWin;
            this.myRank = myRank;
            this.myPlayerNo = myPlayerNo;
            
            this.dsParam = dsParam;
            this.elapsedTime = elapsedTime;
            this.rewardCards = rewardCards;
            this.newRewardCards = newRewardCards;
            this.reward = reward;
            this.pvpData = pvpData;
        }

        public override void OnRegistered()
        {
            if (this.newRewardCards.Any())
            {
                // The card-get module is initialized only when the duel produced new reward cards.
                this.cardGetModule.Initialize();
            }

            // Reward playback is initialized before the result page is built; an empty list is
            // passed as the third argument.
            this.playReward.Initialize(this.rewardCards, this.newRewardCards, new List<string>(), this.reward);

            ShowRankResultPage();
        }

        private void ShowRankResultPage()
        {
            var roomInfo = dsParam.RoomInfo;
            // Player1 maps the local player to playerA and the opponent to playerB, and Player2
            // maps them the other way. Any other value resolves both sides to playerB.
            var me = (myPlayerNo == PlayerNo.Player1) ? roomInfo.playerA : roomInfo.playerB;
            DeckInfo myDeck = me.deckInfo;

            var opp = (myPlayerNo == PlayerNo.Player2) ? roomInfo.playerA : roomInfo.playerB;
            DeckInfo oppDeck = opp.deckInfo;

            string myName = me.userName;
            string oppName = opp.userName;

            string myLeader = myDeck.LeaderCard;
            string oppLeader = oppDeck.LeaderCard;

            // The season record read by the duel's season key supplies the To tier, the To score
            // and the win and loss counts.
            SeasonRecordRow season = this.serverData.User.SeasonRecord.ReadByKey(this.dsParam.PVPSeasonKey);
            PVPUserRecord record = me.record;

            // Without a room record, the previous tier falls back to this key and the previous
            // score to 0.
            string @from = "RankPVP_Bronze2";
            if (record != null)
            {
                from = record.tier;
            }
            PVPTierData preTier = DB.PVPTierDataRepository.Find(@from);
            PVPTierData nowTier = DB.PVPTierDataRepository.Find(season.tier);

            int preScore = (record == null) ? 0 : record.tierScore;
            int nowScore = season.tierScore;

            RankResultUIData data = new RankResultUIData
            {
                TitleText = "Ranking PVP",
                PlayTime = this.elapsedTime,
                MyRank = this.myRank,
                MyName = myName,
                OpponentName = oppName,
                MyLeader = myLeader,
                OpponentLeader = oppLeader,
                WinCount = season.win,
                LoseCount = season.lose,
                FromScore = preScore,
                ToScore = nowScore,
                FromTier = preTier,
                ToTier = nowTier,
                OpponentDeckInfo = oppDeck
            };

            this.rankResultUI.Init(data, this.isWin, this.pvpData);
            // The rewards start fully transparent, so PlayResultTween can fade them in.
            this.rewards.alpha = 0f;
            Chore.Execute(PlayResultTween);
        }

        private IEnumerator PlayResultTween()
        {
            // Order: the gauge plays, the chore waits for the gauge's exit message and one more
            // second, then both fades run together. After changeDuration the reward presentation
            // starts.
            rankResultUI.PlayRankGauge();
            yield return WaitFor.Message<RankStateContainer.ExitPlayGauge>();
            yield return WaitFor.Seconds(1f);

            // This requires a CanvasGroup on the same object as the rank state container.
            CanvasGroup rankState = rankStateUI.GetComponent<CanvasGroup>();
            Sequence seqRankState = DOTween.Sequence();
            seqRankState.Append(DOTween.To(() => rankState.alpha, a => rankState.alpha = a, 0f, changeDuration));
            seqRankState.Play();

            Sequence seqRewards = DOTween.Sequence();
            seqRewards.Append(DOTween.To(() => rewards.alpha, a => rewards.alpha = a, 1f, changeDuration));
            seqRewards.Play();

            yield return WaitFor.Seconds(changeDuration);
            this.playReward.PlayPresentation();
        }
    }

    /// <summary>
    /// Plain data passed to RankResultUI.Init. The From values come from the player's room record
    /// and the To values from the season record.
    /// </summary>
    public class RankResultUIData
    {
        public string TitleText;
        public TimeSpan PlayTime;

        public int MyRank;

        public string MyName;
        public string OpponentName;
        
        public string MyLeader;
        public string OpponentLeader;

        public int WinCount;
        public int LoseCount;

        public int FromScore;
        public int ToScore;

        public PVPTierData FromTier;
        public PVPTierData ToTier;

        public DeckInfo OpponentDeckInfo;
    }
}
