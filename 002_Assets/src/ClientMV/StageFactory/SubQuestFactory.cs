/*
 * Turns the sub-quest records for a stage and wave into objective instances. It queues one
 * StartSubQuest script carrying all of them on the given instruction. Each objective class is
 * found by reflection, using the record's Type name within IObjective's namespace.
 */
using System;
using System.Collections.Generic;
using ClientMV.Cutscene;
using ClientMV.Cutscene.Take;
using EvtaRel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel.Objective;
using EvtaRel.Duel.Scenario;
using EvtaRel.Duel.Scenario.Condition;
using static ClientMV.Data.DB;

namespace ClientMV.StageFactory
{
	internal class SubQuestFactory
	{
		public SubQuestFactory()
		{
		}

		public void MakeSubQuest(PlayerNo player, PlayerNo enemy, Instruction instruction, MissionInstructionData data, int stageID)
		{
			List<IObjective> subQuestToWin = new List<IObjective>();
			var questList = SubQuestDataRepository.GetSubQuestList(stageID, data.WaveNumber);
			foreach (var quest in questList)
			{
				string message = SubQuestDataRepository.SubQuestMessage(quest);
				int missionClearValue;
				// A missing clear value or turn count defaults to 1.
				if (quest.MissionClearValue == null)
				{
					missionClearValue = 1;
				}
				else
				{
					missionClearValue = quest.MissionClearValue.Value;
				}

				int turnCount;
				if (quest.MissionTurnCount == null)
				{
					turnCount = 1;
				}
				else
				{
					turnCount = quest.MissionTurnCount.Value;
				}
				// Example: a Type of FieldCharacterCount resolves to that class inside
				// IObjective's namespace.
				string objectiveClassNameWithNameSpace = typeof(IObjective).Namespace + "." + quest.Type;
				// With throwOnError true, an unknown name throws rather than returning null. A
				// name that is not assembly-qualified is searched only in the calling assembly and
				// the core library.
				Type objectiveType = Type.GetType(objectiveClassNameWithNameSpace, true);
				// The objective class needs a public parameterless constructor; values are
				// supplied afterwards through SetBase.
				IObjective subQuest = Activator.CreateInstance(objectiveType) as IObjective;
				subQuest.SetBase(player, message, missionClearValue, turnCount, false);
				subQuestToWin.Add(subQuest);
			}
			// An empty quest list still queues StartSubQuest, with no objectives.
			instruction.AddAction(new AddExecutionScript(player, new StartSubQuest(subQuestToWin)));
		}
	}
}
