/*
 * Converts speaker/text pairs into cutscene takes: a Show to bring each character in and a Say for
 * each line. The takes are serialised to JSON and attached to an instruction as a
 * PlayCutsceneScript for Player1. SetIntroDialogue can prepend a battlefield Show and runs the
 * takes through DialougeFactory.AdjustTakes. SetDialogue always uses BattlefieldDialogue and skips
 * that adjustment.
 */
using System;
using System.Collections.Generic;
using ClientMV.Cutscene;
using ClientMV.Cutscene.Take;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Scenario;

namespace ClientMV.StageFactory
{
	/// <summary>
	/// 스테이지 대화를 담당하는 클래스.
	/// </summary>
	internal class WaveDialogueManager
	{
		public WaveDialogueManager()
		{
		}

		public void SetIntroDialogue(Instruction instruction, List<KeyValuePair<string, string>> dialogueData, CutsceneType cutsceneType, Scenario scenario)
		{
			var recipe = new List<TakeBase>();
			
			// A battlefield intro first shows the field, both leaders and both HUDs, so the recipe
			// is non-empty even without dialogue.
			if (cutsceneType == CutsceneType.BattlefieldDialogue)
				recipe.Add(new Show {ETC = "Battlefield, MyLeader, MyHUD, OpponentLeader, OpponentHUD"});

			if (dialogueData != null)
			{
				var isInit = new HashSet<string>();

				foreach (var keyValuePair in dialogueData)
				{
					// Leaders are never shown by key. Every other speaker gets one Show before
					// their first line. Example: pairs (A,"hi"), (B,"yo"), (A,"ok") give Show A,
					// Say, Show B, Say, Say.
					if (!keyValuePair.Key.Equals("MyLeader") && !keyValuePair.Key.Equals("OpponentLeader") && !isInit.Contains(keyValuePair.Key))
					{
						recipe.Add(new Show { CardCharacters = keyValuePair.Key });
						isInit.Add(keyValuePair.Key);
					}

					recipe.Add(new ClientMV.Cutscene.Take.Say 
					{ 
						Speeches = new List<Speech> 
						{ 
							new Speech
							{
								Speaker = keyValuePair.Key, 
								Text = keyValuePair.Value
							}
						}
					});
				}

				// AdjustTakes replaces the list, so the count check below sees the adjusted takes.
				recipe = DialougeFactory.AdjustTakes(recipe);
			}

			// With no takes, no action is added and the instruction is not put into the scenario.
			if (recipe.Count > 0)
			{
				instruction.AddAction(new PlayCutsceneScript(
							PlayerNo.Player1, cutsceneType, DialougeFactory.GetJsonStringFromTakes(recipe)));
				scenario.Add(instruction);
			}
		}

		public void SetDialogue(Instruction instruction, List<KeyValuePair<string, string>> dialogueData, Scenario scenario = null)
		{
			// Null dialogue leaves the instruction untouched and unadded. An empty list still adds
			// a cutscene with no takes.
			if (dialogueData != null)
			{
				var recipe = new List<TakeBase>();
				var isInit = new HashSet<string>();

				foreach (var keyValuePair in dialogueData)
				{
					if (!keyValuePair.Key.Equals("MyLeader") && !keyValuePair.Key.Equals("OpponentLeader") && !isInit.Contains(keyValuePair.Key))
					{
						recipe.Add(new Show { CardCharacters = keyValuePair.Key });
						isInit.Add(keyValuePair.Key);
					}

					recipe.Add(new ClientMV.Cutscene.Take.Say
					{
						Speeches = new List<Speech>
						{
							new Speech
							{
								Speaker = keyValuePair.Key,
								Text = keyValuePair.Value
							}
						}
					});
				}

				instruction.AddAction(new PlayCutsceneScript(
					PlayerNo.Player1, CutsceneType.BattlefieldDialogue,
					DialougeFactory.GetJsonStringFromTakes(recipe)));

				// With no scenario, the caller has to add the instruction itself.
				if (scenario != null)
				{
					scenario.Add(instruction);
				}
			}
		}

	}
}
