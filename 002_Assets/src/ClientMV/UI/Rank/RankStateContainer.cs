/*
 * Shows a player's rank result: the current rank, a score line with win rate, and a line for the
 * points gained or lost. It then animates a row of progress bars from the old score to the new
 * one. Init stores the result data and must run before PlayGauge, which reads it. PlayGauge maps
 * tier and score to one slot index across all bars, fills the bars below the old slot, positions
 * the bar row, and tweens bars one at a time toward the new slot. When it finishes, ExitPlayGauge
 * is dispatched, after a tier-change popup if the tier changed.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using Melvezo;
using static ClientMV.Data.DB;
using ClientMV.AssetBundle;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using IxmeZa;
using System.Text;

namespace ClientMV.UI.Rank
{
	public class RankStateContainer : MVUIPartBehaviour
	{
		#region variable
		[SceneObject("./RankTitleText")]
		private Text currentRankText;
		[SceneObject("./DescriptionText")]
		private Text descriptionText;

		[SceneObject("./GaugeRoot")]
		private Transform gaugeRoot;
		[SceneObject("ChangeTierPopup")]
		private ChangeTierPopup changeTierPopup;

		List<MVProgressBar> gaugeList;
		RankResultUIData uiData;
		bool isWin;

		[SerializeField]
		float interval = -128;
		#endregion

		public class ExitPlayGauge : MessageBase { }

		protected override void Awake()
		{
			base.Awake();
			// Bars keep the order GetComponentsInChildren returns, and that order is the slot
			// index PlayGauge uses.
			gaugeList = new List<MVProgressBar>(gaugeRoot.GetComponentsInChildren<MVProgressBar>());
		}

		public void Init(RankResultUIData uiData, bool isWin)
		{
			this.uiData = uiData;
			this.isWin = isWin;

			string rankString = $"<Color=#ffcc00>{uiData.MyRank}</color>";
			TextTranslatorEx.SetTextTranslator(currentRankText, "Text/Rank/Result/Rank", new object[] { rankString });

			StringBuilder builder = new StringBuilder();
			// Win rate as a truncated percentage: 7 wins and 3 losses give 70.
			var winRate = (int)((float)uiData.WinCount / ((float)uiData.WinCount + uiData.LoseCount) * 100);
			builder.AppendLine(string.Format(LocalizationDataRepository.TranslateText("Text/Rank/Result/Score"), uiData.WinCount, uiData.LoseCount, winRate));

			if (isWin)
			{
				int scoreDiff = 0;
				// Moving into a higher tier counts the points left in the old tier plus those in
				// the new one: ScoreMax 3, from 2, to 1 gives 2. A gain above 1 picks the streak
				// wording.
				if (uiData.FromTier.Index < uiData.ToTier.Index)
				{
					// 이전 티어 -> 다음 티어로 변경된 경우
					scoreDiff = uiData.FromTier.ScoreMax - uiData.FromScore + uiData.ToScore;
				}
				else
				{
					// 같은 티어에서 승급한 경우
					scoreDiff = uiData.ToScore - uiData.FromScore;
				}

				if (scoreDiff > 1)
				{
					builder.Append(string.Format(LocalizationDataRepository.TranslateText("Text/Rank/Result/Streak"), scoreDiff));
				}
				else
				{
					builder.Append(string.Format(LocalizationDataRepository.TranslateText("Text/Rank/Result/Win"), scoreDiff));
				}
			}
			else
			{
				// A loss shows the old tier's loss penalty as a positive number.
				builder.Append(string.Format(LocalizationDataRepository.TranslateText("Text/Rank/Result/Lose"), Mathf.Abs(uiData.FromTier.LoseScore)));
			}

			descriptionText.text = builder.ToString();
		}

		[Button(ButtonSizes.Small)]
		public void PlayGauge()
		{
			var tierUp = uiData.FromTier.Index < uiData.ToTier.Index;
			var tierDown = uiData.FromTier.Index > uiData.ToTier.Index;

			// Scores become slot indices across tiers: score 2 in tier index 1 with ScoreMax 3
			// becomes slot 5.
			var fromScore = uiData.FromScore + uiData.FromTier.Index * uiData.FromTier.ScoreMax;
			var toScore = uiData.ToScore + uiData.ToTier.Index * uiData.ToTier.ScoreMax;

			var endIndex = fromScore;

			// Bars below the old slot start full and the rest start empty, so the tween begins
			// from the old score.
			for (int i = 0; i < gaugeList.Count; i++)
			{
				gaugeList[i].Value = i >= endIndex ? 0 : 1;
			}

			// When nothing changed, the exit message is still sent, after the same half-second
			// delay the sequence would use.
			if (uiData.FromTier == uiData.ToTier && uiData.FromScore == uiData.ToScore)
			{
				new ExitPlayGauge().DelayedDispatch(0.5f);
				return;
			}

			var sequence = DOTween.Sequence();
			sequence.SetDelay(0.5f);

			if (tierUp)
			{
				// The row starts at tier index times 3 minus 1 steps, clamped to 0 for tier index
				// 0.
				var moveIndex = uiData.FromTier.Index * 3 - 1;
				if (uiData.FromTier.Index == 0)
				{
					moveIndex = 0;
				}

				gaugeRoot.SetLocalPositionX(interval * moveIndex);

				// This is the row's target step once the new tier is reached, one less when that
				// tier is the last.
				var endIndex2 = uiData.ToTier.Index * 3 - 1;
				if (PVPTierDataRepository.IsLastTier(uiData.ToTier))
				{
					endIndex2--;
				}

				// Starts one below the old slot, so the last full bar is tweened again, then fills
				// each bar up to the new slot at half a second per bar.
				for (int index = endIndex - 1; index < toScore; index++)
				{
					var i = index;
					sequence.Append(DOTween.To(() => gaugeList[i].Value, (v) => gaugeList[i].Value = v, 1f, 0.5f)
						.SetEase(Ease.Linear));

					// When the bar ending at the new tier's first slot boundary fills, a callback
					// slides the row to the new tier's position.
					if ((i + 1) == (uiData.ToTier.Index * uiData.ToTier.ScoreMax))
					{
						sequence.AppendCallbackFix(() =>
						{
							gaugeRoot.transform.DOLocalMoveX(endIndex2 * interval, 0.5f);
						});
					}
				}
			}
			else if (tierDown)
			{
				// Start step for the old tier, one less when the old tier is the last.
				var moveIndex = uiData.FromTier.Index * 3 - 1;
				if (PVPTierDataRepository.IsLastTier(uiData.FromTier))
				{
					moveIndex--;
				}

				gaugeRoot.SetLocalPositionX(interval * moveIndex);

				var endIndex2 = uiData.ToTier.Index * 3 - 1;
				if (uiData.ToTier.Index == 0)
				{
					endIndex2 = 0;
				}

				// Empties bars from the top full one down to the new slot. When the old tier's
				// first slot is emptied, the row slides to the new tier's step, which is 0 for
				// tier index 0.
				for (int index = endIndex - 1; index >= toScore; index--)
				{
					var i = index;
					sequence.Append(DOTween.To(() => gaugeList[i].Value, (v) => gaugeList[i].Value = v, 0, 0.5f)
						.SetEase(Ease.Linear));

					if (i == (uiData.FromTier.Index * uiData.FromTier.ScoreMax))
					{
						sequence.AppendCallbackFix(() =>
						{
							gaugeRoot.transform.DOLocalMoveX(endIndex2 * interval, 0.5f);
						});
					}
				}
			}
			else
			{
				var moveIndex = uiData.FromTier.Index * 3 - 1;
				if (uiData.FromTier.Index == 0)
				{
					moveIndex = 0;
				}
				else if (PVPTierDataRepository.IsLastTier(uiData.ToTier))
				{
					moveIndex--;
				}

				gaugeRoot.transform.SetLocalPositionX(moveIndex * interval);

				// Within one tier, a win fills bars from the old slot up to the new one, and a
				// loss empties them from the top full bar down.
				if (isWin)
				{
					for (int index = endIndex; index < toScore; index++)
					{
						var i = index;
						sequence.Append(DOTween.To(() => gaugeList[i].Value, (v) => gaugeList[i].Value = v, 1f, 0.5f)
							.SetEase(Ease.Linear));
					}
				}
				else
				{
					for (int index = endIndex - 1; index >= toScore; index--)
					{
						var i = index;
						sequence.Append(DOTween.To(() => gaugeList[i].Value, (v) => gaugeList[i].Value = v, 0f, 0.5f)
							.SetEase(Ease.Linear));
					}
				}
			}

			// On a tier change, the popup opens and ExitPlayGauge is sent only from the popup's
			// callback. Otherwise it is sent as soon as the last tween ends.
			sequence.OnComplete(() =>
			{
				if (tierUp || tierDown)
				{
					changeTierPopup.Init(uiData.ToTier, tierUp, () =>
					{
						new ExitPlayGauge().Dispatch();
					});
				}
				else
				{
					new ExitPlayGauge().Dispatch();
				}
			});

			sequence.Play();
		}
	}
}
