/*
 * Converts a batch of executions into presentation shots and queues them on Scheduler. Trigger
 * executions go to TriggerShotFactory, which can return several shots, and every other execution
 * goes to PresentationShotFactory. Null executions are skipped. Shots that share a group name are
 * then reordered before the list is returned.
 */
using System.Collections.Generic;
using Melvezo;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;
using IxmeZa;
using System;

namespace ClientMV.DuelScene
{
	public class PresentationInterpreter : Module, IPresentationInterpreter
	{
		[Injection]
		private DuelSceneMainModule duelScene;

		[Injection]
		private TriggerShotFactory triggerShotFactory;

		[Injection]
		private PresentationShotFactory presentationShotFactory;

		public void AddPresentation(List<IExecution> executions)
		{
			if (executions.IsEmpty())
				return;

			foreach (var shot in Interpret(executions))
				Scheduler.Add(shot);
		}

		public List<PresentationShotBase> Interpret(List<IExecution> executions)
		{
			var list = new List<PresentationShotBase>();
			foreach (var execution in executions)
			{
				if (execution == null)
					continue;

				if (execution is TriggerExecution triggerExecution)
					list.AddRange(triggerShotFactory.CreateShot(triggerExecution, duelScene.Duel));
				else
					list.AddIfNotNull(presentationShotFactory.CreateShot(execution, duelScene.Duel));
			}
			ProcessShotGroup(list);
			return list;
		}

		/// <summary>
		/// Groups shots by ShotGroupName in list order and checks only the first member's
		/// ShotGroupType. In a PlayParallel group, the later members lose their duration and move
		/// in front of the first member. For example, [A1, X, A2, A3] becomes [A3, A2, A1, X],
		/// because the insert index is taken once and each insert pushes earlier inserts back.
		/// </summary>
		private void ProcessShotGroup(List<PresentationShotBase> list)
		{
			var groupByShotGroupName = new Dictionary<string,List<PresentationShotBase>>();
			foreach (var shot in list)
			{
				var name = shot.ShotGroupName;
				if (name.IsNullOrEmpty()) continue;

				if (!groupByShotGroupName.ContainsKey(name))
					groupByShotGroupName[name] = new List<PresentationShotBase>();
					
				groupByShotGroupName[name].Add(shot);
			}

			foreach (var group in groupByShotGroupName.Values)
			{
				if (group[0].ShotGroupType != ShotGroupType.PlayParallel) continue;
				
				var index = list.IndexOf(group[0]);
				for (var i = 1; i < group.Count; i++)
				{
					group[i].RemoveDuration();
					list.Remove(group[i]);
					list.Insert(index,group[i]);
				}
			}
		}

	}
}
