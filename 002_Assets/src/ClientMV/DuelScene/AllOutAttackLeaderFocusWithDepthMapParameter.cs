/*
 * Extends the leader focus parameter with slow-motion timing for the depth-map variant. Both
 * constructors store the side before calling Initialize, which reads side-specific sequence keys
 * and computes the slow-motion start, end, scale and total duration from them and the speech
 * length.
 */
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class AllOutAttackLeaderFocusWithDepthMapParameter
		: AllOutAttackLeaderFocusParameter
	{
		/// <summary>
		/// Must be set before Initialize runs, because every sequence lookup there is keyed by
		/// side.
		/// </summary>
		bool         isMyLeaders;

		public AllOutAttackLeaderFocusWithDepthMapParameter(string leaderName, bool isMyLeaders)
			: base(leaderName)
		{
			this.isMyLeaders = isMyLeaders;
			Initialize();
		}

		public AllOutAttackLeaderFocusWithDepthMapParameter(string leaderName,
															bool isFinishingAttack,
															bool isMyLeaders,
															EvtaRel.Duel.DuelType duelType)
			: base(leaderName, isFinishingAttack, isMyLeaders, duelType)
		{
			this.isMyLeaders = isMyLeaders;
			Initialize();
		}

		public AllOutAttackSlomoParameter SlomoParameter
		{
			get;
			private set;
		}

		/// <summary>
		/// Reads the slow-motion start and end extra keys, passing 1f and 2.3f to GetFloat, and
		/// feeds them with the speech length into SlomoTimeCalculator. The calculator then
		/// stretches the LeaderFocusWithDepthMap prefab duration into TotalDuration, and the end
		/// time is taken in its scaled form.
		/// </summary>
		void Initialize()
		{
			AllOutAttackSequenceDataGetter sequenceDataGetter =
				new AllOutAttackSequenceDataGetter();

			var calculator = new ClientMV.Presentation.SlomoTimeCalculator(
				sequenceDataGetter.GetExtraKey(
						AllOutAttackExtraKeyType.LeaderFocusWithDepthMapSlomoStartTime,
						isMyLeaders)
								  .GetFloat(1f),
				sequenceDataGetter.GetExtraKey(
						AllOutAttackExtraKeyType.LeaderFocusWithDepthMapSlomoEndTime,
						isMyLeaders)
								  .GetFloat(2.3f),
				LeaderSpeech.SpeechDuration);

			SlomoParameter = new AllOutAttackSlomoParameter
			{
				SlomoStartTime = calculator.SlomoStartTime,
				SlomoEndTime = calculator.ScaledSlomoEndTime,
				SlomoTimeScale = calculator.SlomoTimeScale,
				TotalDuration = calculator.Calculate(
					sequenceDataGetter.GetDuration(
						AllOutAttackSequencePrefabType.LeaderFocusWithDepthMap,
						isMyLeaders))
			};
		}
	}
}
