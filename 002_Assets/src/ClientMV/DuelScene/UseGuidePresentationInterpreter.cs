/*
 * Turns a batch of duel executions into presentation shots, but only when the batch holds an
 * execution whose exact type is TriggerExecution. AddPresentation builds shots from
 * TriggerShotFactory for trigger executions and from a QueryShot for other executions, then
 * ProcessShotGroup reorders parallel groups before the shots are appended to the stored list. The
 * file also declares query and message types.
 */
using System;
using System.Collections.Generic;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    class UseGuidePresentationInterpreter : IPresentationInterpreter
    {
        /// <summary>
        /// Grows across AddPresentation calls and is never cleared here.
        /// </summary>
        private List<IPresentationShot> shots;
        private Duel duel;

        public UseGuidePresentationInterpreter(Duel duel)
        {
            this.shots = new List<IPresentationShot>();
            this.duel = duel;
        }

        public void AddPresentation(List<IExecution> executions)
        {
            if (executions.IsEmpty())
                return;

            // 执行项中没有TriggerExecution的话，就不进行特殊处理
            if (!HasTriggerExecution(executions))
                return;

            var factory = GameSystem.FindModule<TriggerShotFactory>();

            // 当有执行项存在的时，按照以下步骤进行表演
            // 表演内容是TriggerExecution的话，进行hitshot的表演
            // 表演内容是Execution的话，进行hitshot之外的其他执行项的表演
            List<PresentationShotBase> list = new List<PresentationShotBase>();
            foreach (var each in executions)
            {
                if (each == null)
                    continue;

                // The `as` test also matches subclasses, while HasTriggerExecution only matches
                // the exact type, so a batch containing only subclasses returns early.
                if (each as TriggerExecution != null)
                {
                    list.AddRange(factory.CreateShot(each as TriggerExecution, this.duel));
                }
                else
                {
                    var query = new PresentationShotFactoryBase.QueryShot(each, this.duel);
                    // A non-trigger execution adds a shot only when the query succeeds.
                    if (query.Query(null))
                        list.AddIfNotNull(query.Shot);
                }
            }

            // Grouping runs on this batch only, before the shots join the stored list, so groups
            // never span calls.
            ProcessShotGroup(list);

            // 结束表演的创建
            foreach (var each in list)
            {
                shots.Add(each);
            }
        }

        private bool HasTriggerExecution(List<IExecution> list)
        {
            return list.FindIndex((IExecution exec) => exec.GetType() == typeof(TriggerExecution)) != -1;
        }

        private void ProcessShotGroup(List<PresentationShotBase> list)
        {
            // Shots with a null or empty group name are left out and keep their positions.
            var shotGroups = new Dictionary<string, List<PresentationShotBase>>();
            foreach (var each in list)
            {
                var key = each.ShotGroupName;
                if (key.IsNullOrEmpty())
                    continue;

                if (!shotGroups.ContainsKey(key))
                    shotGroups[key] = new List<PresentationShotBase>();

                shotGroups[key].Add(each);
            }

            foreach (var each in shotGroups.Values)
            {
                // The group's first shot decides its type. Example: with [A(g), B, C(g), D(g)],
                // firstIndex is 0, C moves to give [C, A, B, D], then D moves to give [D, C, A,
                // B].
                if (each[0].ShotGroupType == ShotGroupType.PlayParallel)
                {
                    // This index is computed once. It stays valid because every later member lies
                    // after it.
                    var firstIndex = list.IndexOf(each[0]);
                    for (int i = 1; i < each.Count; i++)
                    {
                        // Only the first member keeps its duration.
                        each[i].RemoveDuration();
                        list.Remove(each[i]);
                        list.Insert(firstIndex, each[i]);
                    }
                }
            }
        }
    }
    public class GetEffectRangeQuery : QueryBase
    {
        public SlotEnum MainTarget;
        public CardDesc CardDesc;
        [QueryReply]
        public List<Slot> EffectRange;
        [QueryReply]
        public List<Slot> NoEffectRange;
    }

    public class GetValidSlotQuery : QueryBase
    {
        public int CardID;
        [QueryReply]
        public List<Slot> ValidSlots;
        [QueryReply]
        public List<Slot> InvalidSlots;
    }

    public class UpdateMoveRecommendationMessage : MessageBase
    {
        public int CardId;
    }
    public class SetDetailCardPopupPermissionMessage: PresentationMessageBase
    {
        public bool IsDetailCardPopupPermitted;
    }
    public class DisableSlotPresentation : PresentationMessageBase
    {
        /// <summary>
        /// All three flags default to false unless a sender sets them.
        /// </summary>
        public bool Gradient = false;
        public bool SlotGlow = false;
        public bool CharacterGlow = false;
    }
}
