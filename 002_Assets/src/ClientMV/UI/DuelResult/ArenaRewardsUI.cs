/*
 * Shows the arena result after a duel. The object is hidden in Awake and shown by Init, which
 * fills in the rank, the score with its change, the tier icon, the tier gauge and today's win
 * count.
 */
using ClientMV.UI.StateSelector;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Localization;
using ClientMV.UI.DeulResult;
using Melvezo;
namespace ClientMV.UI.DuelResult
{
    using static ClientMV.Data.DB;
    public class ArenaRewardsUI : MVUIPartBehaviour
    {
        [SceneObject("./RankNumberText")] private Text rankNumberText;
        [SceneObject("./ScoreNumberText")] private Text scoreNumberText;
        [SceneObject("./TodaysRecordNumberText")] private TextTranslator todaysRecordNumberText;
        [SceneObject("./TierIcon_LargeNew_V3")] private StateSelector_V3 tierIconSelector;
        [SceneObject("./TierGaugeBar")] private MVProgressBar bar;
        [SceneObject("./TierGaugeBar/Text")] private Text tierGaugeText;

        protected override void Awake()
        {
            base.Awake();

            gameObject.SetActive(false);
        }

        public void Init(DuelResultUI.AdvancedArenaResultData data)
        {
            gameObject.SetActive(true);

            tierIconSelector.Set(data.TierIcon);
            // Formats with thousands separators, so 12345 prints as 12,345.
            rankNumberText.CheckDefaultFont().text = string.Format("{0:#,###}", data.Rank);
            string scoreText = string.Format(LocalizationDataRepository.TranslateText("Text/RankerListItem/Score"), data.Score);
            string scoreVariationText = string.Format(LocalizationDataRepository.TranslateText("Text/RankerListItem/Score"), data.ScoreVariation);
            // A positive change gets a plus sign in front of the formatted text, and zero is
            // replaced by a dash. A negative change keeps whatever sign the formatting gives it.
            if (data.ScoreVariation > 0)
                scoreVariationText = "+" + scoreVariationText;
            else if (data.ScoreVariation == 0)
                scoreVariationText = "-";

            scoreNumberText.CheckDefaultFont().text = string.Format("{0}({1})", scoreText, scoreVariationText);
            // Tier icons whose name contains Platinum or Top show a full gauge. Other tiers show
            // Exp divided by ExpMax, with the percentage to one decimal place.
            if (data.TierIcon.Contains("Platinum") || data.TierIcon.Contains("Top"))
            {
                bar.Value = 1.0f;
                tierGaugeText.text = "100%";
            }
            else
            {
                bar.Value = data.Exp / data.ExpMax;
                tierGaugeText.text = string.Format("{0:0.0}%", (data.Exp / data.ExpMax) * 100);
            }

            // Today's win count fills the translated text's format argument, and then the text is
            // re-translated.
            todaysRecordNumberText.SetStringFormatArgs(data.TodaysWin);
            todaysRecordNumberText.ApplyTranslate();
        }
    }
}
