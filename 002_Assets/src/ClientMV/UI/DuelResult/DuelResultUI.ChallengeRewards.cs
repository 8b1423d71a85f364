/*
 * Fills the challenge-mode result panel: tier icon, rank, score with its change, tier gauge and
 * today's win count. The panel starts hidden in Awake and is shown only when an Init overload
 * receives data. One overload copies the data type from the DeulResult namespace field by field
 * into this namespace's type, then forwards it to the other overload, which does the display work.
 */
using static ClientMV.Data.DB;
using ClientMV.UI.StateSelector;
using Melvezo;
using UnityEngine.UI;

namespace ClientMV.UI.DuelResult
{
    public class ChallengeRewardsUI : MVUIPartBehaviour
    {
        [SceneObject("./RankNumberText")]
        UnityEngine.UI.Text rankNumberText;

        [SceneObject("./ScoreNumberText")]
        UnityEngine.UI.Text scoreNumberText;

        [SceneObject("./TodaysRecordNumberText")]
        Localization.TextTranslator todaysRecordNumberText;

        [SceneObject("./TierIcon_LargeNew_V3")]
        StateSelector_V3 tierIconSelector;

        [SceneObject("./TierGaugeBar")]
        MVProgressBar bar;
        
        [SceneObject("./TierGaugeBar/Text")]
        Text tierGaugeText;

        protected override void Awake()
        {
            base.Awake();
            
            gameObject.SetActive(false);
        }

        // 다른 버전 (ClientMV.UI.DeulResult.DuelResultUI) 의 결과 데이터
        public void Init(DeulResult.DuelResultUI.ChallengeResultData data)
        {
            // Field-by-field copy, so any field added to either data type must also be added here.
            Init(new DuelResultUI.ChallengeResultData
            {
                Rank = data.Rank,
                RankRatio = data.RankRatio,
                Tier = data.Tier,
                TierIcon = data.TierIcon,
                TierIndex = data.TierIndex,
                PreTierIndex = data.PreTierIndex,
                Exp = data.Exp,
                ExpMax = data.ExpMax,
                Score = data.Score,
                ScoreVariation = data.ScoreVariation,
                Win = data.Win,
                TodaysWin = data.TodaysWin,
                Lose = data.Lose,
                Concede = data.Concede,
                WinningRate = data.WinningRate,
            });
        }

        public void Init(DuelResultUI.ChallengeResultData data)
        {
            gameObject.SetActive(true);
            
            tierIconSelector.Set(data.TierIcon);

            // 랭킹 표시
            Localization.FontManager.CheckDefaultFont(rankNumberText).text = $"{data.Rank:#,###}";

            // 점수 표시
            // 점수에 보정점수가 있다면 추가
            var scoreText = string.Format(LocalizationDataRepository.TranslateText("Text/RankerListItem/Score"), data.Score);
            // The change value goes through the same localized score format as the score itself.
            var scoreVariation = string.Format(LocalizationDataRepository.TranslateText("Text/RankerListItem/Score"), data.ScoreVariation);

            // Only positive changes get an explicit "+". A zero change is replaced by "-", and
            // negative values keep whatever the format produces.
            if (data.ScoreVariation > 0)
            {
                scoreVariation = "+" + scoreVariation;
            }
            else if (data.ScoreVariation == 0)
            {
                scoreVariation = "-";
            }
            
            // 점수를 UI로
            Localization.FontManager.CheckDefaultFont(scoreNumberText).text = $"{scoreText}({scoreVariation})";

            // 경험치 표시
            // 최고 랭커부터 보정을 해야함으로 별도로 표시
            if (data.TierIcon.Contains("Platinum") || data.TierIcon.Contains("Top"))
            {
                // Tier icons whose names contain "Platinum" or "Top" always show a full gauge
                // instead of Exp / ExpMax.
                bar.Value = 1f;
                tierGaugeText.text = "100%";
            }
            else
            {
                // 경험치를 UI로
                bar.Value = data.Exp / data.ExpMax;
                
                // 퍼센트 텍스트를 UI로
                tierGaugeText.text = $"{((data.Exp / data.ExpMax) * 100f):0.0}%";
            }

            // Today's win count is passed as the format argument before the text is translated, so
            // the two calls must stay in this order.
            todaysRecordNumberText.SetStringFormatArgs(data.TodaysWin);
            todaysRecordNumberText.ApplyTranslate();
        }
    }
}
