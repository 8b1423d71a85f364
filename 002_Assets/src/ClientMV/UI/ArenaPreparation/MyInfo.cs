/*
 * Fills the player's own arena ranking panel from an InitMyInfo message with rank, tier icon and
 * name, score, rank percentile, wins and losses. All updates happen in the one handler. Formatted
 * texts go through translators that take format arguments and then apply the translation.
 */
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.UI.StateSelector;
using System;
using UnityEngine;
using UnityEngine.UI;
using Melvezo;

namespace ClientMV.UI.ArenaPreparation
{
    public class MyInfo : MVUIPartBehaviour
    {
        public class InitMyInfo : MessageBase
        {
            public string TierDisplayName;
            public string TierIcon;
            public int Rank;
            public int TotalUserCount;
            public int Win;
            public int Lose;
            public int Concede;
            public int Score;
        }

        [SceneObject("./Text_RankNumber")] private Text rankText;
        [SceneObject("./TierIcon")] private StateSelector_V3 tierIconSelector;
        [SceneObject("./Text_TierTitle")] private Text tierText;
        [SceneObject("./Text_Score")] private TextTranslator scoreText;
        [SceneObject("./Text_RankRate")] private TextTranslator rankRateText;
        [SceneObject("./Text_WinRate")] private TextTranslator winText;
        [SceneObject("./Text_LoseRate")] private TextTranslator loseText;

        [Handler]
        private void Handler(MyInfo.InitMyInfo msg)
        {
            // A rank of 0 hides the whole panel and skips every field update below.
            if (msg.Rank == 0)
            {
                gameObject.SetActive(false);
                return;
            }

            rankText.CheckDefaultFont().text = msg.Rank.ToString();
            tierIconSelector.Set(msg.TierIcon);
            tierText.CheckDefaultFont().text = msg.TierDisplayName;
            scoreText.SetStringFormatArgs(msg.Score);
            scoreText.ApplyTranslate();

            // The percentile is rounded up to two decimals. Rank 1 of 3 gives 1/3*10000 = 3333.3,
            // ceiling 3334, divided by 100 = 33.34; rank 37 of 1000 gives 3.7.
            double rate = Math.Ceiling((float)msg.Rank / (float)msg.TotalUserCount * 10000.0f) / 100.0d;
            rankRateText.SetStringFormatArgs(rate);
            rankRateText.ApplyTranslate();
            // The percentile text is hidden when no users are counted.
            rankRateText.SetActive(msg.TotalUserCount > 0);

            winText.SetStringFormatArgs(msg.Win);
            winText.ApplyTranslate();

            // Concessions count as losses, so 4 losses and 2 concessions show as 6.
            loseText.SetStringFormatArgs(msg.Lose + msg.Concede);
            loseText.ApplyTranslate();
        }
    }
}
