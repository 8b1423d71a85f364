/*
 * Keeps a list of speaker/text pairs. SetPlan hands them, with a new instruction for the given
 * wave and turn, to a shared WaveDialogueManager. The manager turns them into a battlefield
 * dialogue cutscene and adds the instruction to the scenario.
 */
using System.Collections.Generic;
using ClientMV.Cutscene;
using ClientMV.Cutscene.Take;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Scenario;
using Newtonsoft.Json;

namespace ClientMV.StageFactory
{
	/// <summary>
	/// 스테이지에서 대화를 진행하기 위한 클래스.
	/// </summary>
	public class DialoguePlanData : WavePlanData
	{
		public DialoguePlanData(List<KeyValuePair<string, string>> plan)
		{
			dialogueData = plan;
		}

		/// <summary>
		/// 대화 진행을 세팅함.
		/// </summary>
		public override void SetPlan(Scenario scenario, int waveTurn, EvtaRel.Duel.Wave.Number waveNumber)
		{
			Instruction inst = new Instruction(waveNumber, waveTurn);
			dialogueManager.SetDialogue(inst, dialogueData, scenario);
		}

		/// <summary>
		/// One manager serves every instance; the methods called on it keep no state between calls.
		/// </summary>
		static WaveDialogueManager dialogueManager = new WaveDialogueManager();
		private List<KeyValuePair<string, string>> dialogueData;
	}
}
