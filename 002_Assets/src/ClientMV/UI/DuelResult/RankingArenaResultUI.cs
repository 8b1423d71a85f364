/*
 * Shows the ranking-arena result: tier icon, rank, score with its change, and a tier gauge. The
 * panel stays hidden from Awake until an Initialize message arrives. The handler then fills every
 * widget from that message alone and keeps no other state.
 */
using ClientMV.Localization;
using Melvezo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ClientMV.UI.DuelResult
{
    using static ClientMV.Data.DB;
    public class RankingArenaResultUI : MVUIPartBehaviour
    {

        [SceneObject("./RankNumberText")]
        private Text rankNumberText;

        [SceneObject("./ScoreNumberText")]
        private Text scoreNumberText;

        [SceneObject("./TierIcon_LargeNew_V3")]
        private StateSelector.StateSelector_V3 tierIconSelector;

        [SceneObject("./TierGaugeBar")]
        private MVProgressBar bar;

        [SceneObject("./TierGaugeBar/Text")]
        private Text tierGaugeText;

        protected override void Awake()
        {
            base.Awake();
            this.gameObject.SetActive(false);
        }

        [Handler]
        private void Handler(Initialize msg)
        {
            this.gameObject.SetActive(true);

            this.tierIconSelector.Set(msg.TierIcon);
            // Every digit placeholder is optional and digits are grouped. 12345 shows as 12,345,
            // with the separator taken from the current culture, and a rank of 0 yields an empty
            // string.
            this.rankNumberText.CheckDefaultFont().text = string.Format("{0:#,###}", msg.Rank);

            var scoreTitle = string.Format(LocalizationDataRepository.TranslateText("Text/RankerListItem/Score"), msg.Score);
            // The same localized score format is used for both the total and the change. A
            // positive change gets a + prefix, zero is replaced by a dash, and a negative value is
            // kept as formatted.
            var scoreVariation = string.Format(LocalizationDataRepository.TranslateText("Text/RankerListItem/Score"), msg.ScoreVariation);
            if (msg.ScoreVariation > 0)
            {
                scoreVariation = $"+{scoreVariation}";
            }
            else if (msg.ScoreVariation == 0)
            {
                scoreVariation = $"-";
            }

            this.scoreNumberText.CheckDefaultFont().text = $"{scoreTitle}({scoreVariation})";

            // Example: Exp 30 and ExpMax 120 give a bar value of 0.25 and gauge text 25.0%. Both
            // fields are floats, so the ratio is not truncated to an integer.
            this.bar.Value = msg.Exp / msg.ExpMax;
            this.tierGaugeText.text = $"{msg.Exp / msg.ExpMax * 100f:0.0}%";
        }


        #region Messages
        public class Initialize : MessageBase
        {
            public int Rank;
            public string TierIcon;
            public float Exp;
            public float ExpMax;
            public int Score;
            public int ScoreVariation;
        }
        #endregion
    }
}
