/*
 * Adds a recruit step to a scenario. With Notice 0, it fills in defaults and builds a
 * RecruitCharacterInstruction that is gated on an IsNoticeRecruitTurn condition set to false. Any
 * other Notice value adds a plain instruction that runs a RecruitNoticeScript.
 */
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Scenario;
using EvtaRel.Duel.Scenario.Condition;
using static EvtaRel.Duel.Wave;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ClientMV.StageFactory
{
	public class RecruitPlanData : WavePlanData
	{
		public RecruitPlanData()
		{
		}

		[JsonProperty]
		public PlayerNo? turnSide;

		[JsonProperty]
		public SlotEnum Slot { get; set; }

		[JsonProperty]
		public List<SlotEnum> SlotList { get; set; }

		[JsonProperty]
		public string Name { get; set; }

		[JsonProperty]
		public int Notice { get; set; }

		[JsonProperty]
		public bool isCheckNeighborSlot { get; set; }

		[JsonProperty]
		public bool isAIRecruit { get; set; }

		[JsonProperty]
		public RecruitOption Option { get; set; }

		public override void SetPlan(Scenario scenario, int waveTurn, Number waveNumber)
		{
			Instruction inst;
			if (Notice == 0)
			{
				// A missing SlotList becomes a one-item list holding Slot. These defaults are
				// written back to this object, so later calls reuse them.
				if(SlotList == null)
				{
					SlotList = new List<SlotEnum>();
					SlotList.Add(Slot);
				}
				// turnSide falls back to playerNo, and Phase falls back to MainPhase.
				if (turnSide == null)
					turnSide = playerNo.Value;

				if (Phase == null)
					Phase = global::EvtaRel.Phase.MainPhase;

				inst = new RecruitCharacterInstruction(waveNumber, waveTurn, turnSide.Value, Phase.Value)
				{
					PlayerNo = playerNo.Value,
					SlotList = SlotList,
					Name = Name,
					Notice = Notice,
					Option = Option,
					Flags = new bool[]
					{
						isCheckNeighborSlot,
						isAIRecruit
					}
				};
				inst.AddCondition(new IsNoticeRecruitTurn
				{
					isNoticeRecruitTurn = false
				});
			}
			else
			{
				// The notice path uses Slot only; SlotList, turnSide, Phase and the flags play no
				// part here.
				inst = new Instruction(waveNumber, waveTurn);
				inst.AddAction(new RecruitNoticeScript(playerNo.Value, Slot, Name, Notice, Option));
			}
			scenario.Add(inst);
		}
	}
}
