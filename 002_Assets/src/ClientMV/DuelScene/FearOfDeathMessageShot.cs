/*
 * Presents an area-damage trigger in four sequential areas. HP-change executions are first turned
 * into shots keyed by the slot of the damaged card. Each area's targets are then gathered and
 * removed from the caller's list. A FearOfDeathMessage is queued for the area, and that area's HP
 * shots are merged after it. Executions whose query fails, and any that are not SetCharacterHp,
 * add no shot.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class FearOfDeathMessageShot : UnrolledShotBase
    {
        /// <summary>
        /// Areas are played in this array's order, and each one advances duration before the next.
        /// </summary>
        private static readonly SlotEnum[] areaEnums = {
            SlotEnum.Slot4,
            SlotEnum.Slot11,
            SlotEnum.Slot5,
            SlotEnum.Slot10
        };

        public FearOfDeathMessageShot(Duel duel, TriggerPresentationData triggerData, string fromName, List<Slot> targets, List<IExecution> innerExecutions)
            : base(triggerData)
        {
            var shots = new EnumDictionary<SlotEnum, PresentationShotBase>();

            var battlefield = GameSystem.FindModule<BattlefieldModule>();

            var timing = PresentationTimingConstants.TriggerBasic;

            foreach (var execution in innerExecutions)
            {
                var query = new PresentationShotFactoryBase.QueryShot(execution, duel);
                
                if(!query.Query())
                    continue;

                if (execution is SetCharacterHp)
                {
                    var setChracterHp = execution as SetCharacterHp;
                    var slotEnum = battlefield.GetSlot(setChracterHp.CardId).SlotEnum;
                    shots.Add(slotEnum, query.Shot);
                }
            }

            // Slots without a character are dropped first, so they are never assigned to an area.
            targets.RemoveAll(t => t.Character == null);

            foreach (var area in areaEnums)
            {
                var damagedList = new List<Slot>();

                for (var i = targets.Count - 1; i >= 0; --i)
                {
                    // An area covers four indices relative to its own. If GetIndex returned 5, the
                    // area would claim indices 5, 6, 2 and 3. Matched targets are removed, so each
                    // target lands in at most one area, and the earlier area wins.
                    if (targets[i].Index == area.GetIndex() ||
                        targets[i].Index == area.GetIndex() + 1 ||
                        targets[i].Index == area.GetIndex() - 3 ||
                        targets[i].Index == area.GetIndex() - 2)
                    {
                        damagedList.Add(targets[i]);
                        targets.Remove(targets[i]);
                    }
                }

                messages.Add(duration, new FearOfDeathMessage
                {
                    Trigger = triggerData,
                    Targets = damagedList,
                    Area = battlefield.GetSlot(area)
                });

                duration += timing;

                var startDuration = duration;

                foreach (var target in damagedList)
                {
                    if (shots.TryGetValue(target.SlotEnum, out var shot))
                    {
                        // All HP shots in one area start together at startDuration, and duration
                        // takes the value returned by the last Merge.
                        duration = Merge(shot, startDuration);
                    }
                }
            }
        }
    }
}
