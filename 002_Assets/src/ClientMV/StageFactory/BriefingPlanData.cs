/*
 * Adds briefing instructions to a wave scenario. One instruction at the given wave turn sends a
 * BriefingMissionInfo for Player1 with the last argument true. If ShowThisTurnAndClose is set, a
 * second instruction sends the same Text and TextKey with false.
 */
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Scenario;
using EvtaRel.Duel.Scenario.Condition;
using EvtaRel.Duel.Execution;
using static EvtaRel.Duel.Wave;
using Newtonsoft.Json;

namespace ClientMV.StageFactory
{
	public class BriefingPlanData : WavePlanData
	{
		public BriefingPlanData()
		{

		}

		[JsonProperty]
		public int? ShowThisTurnAndClose { get; set; }

		[JsonProperty]
		public string Text { get; set; }

		[JsonProperty]
		public string TextKey { get; set; }

		public override void SetPlan(Scenario scenario, int waveTurn, Number waveNumber)
		{
			Instruction inst = new Instruction(waveNumber, waveTurn);
			inst.AddAction(
				new AddExecutionScript(PlayerNo.Player1, new BriefingMissionInfo(Text, TextKey, true)));
			scenario.Add(inst);

			// When ShowThisTurnAndClose is null, only the opening instruction is added.
			if (ShowThisTurnAndClose != null)
			{
				// The turn is taken from ShowThisTurnAndClose, not from waveTurn. Example: 2
				// schedules this instruction for turn 3.
				Instruction inst2 = new Instruction(waveNumber, ShowThisTurnAndClose.Value + 1);
				inst2.AddAction(
					new AddExecutionScript(PlayerNo.Player1, new BriefingMissionInfo(Text, TextKey, false)));
				scenario.Add(inst2);
			}
		}

	}
}
