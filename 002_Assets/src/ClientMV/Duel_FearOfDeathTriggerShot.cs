/*
 * Presents the fear-of-death trigger one area at a time. Damage shots built from the inner
 * executions are indexed by the slot of the damaged character, and the target slots are split into
 * four areas around fixed base slots. For each area a FearOfDeathMessage is queued, time moves on
 * by TriggerBasic, and the damage shots for that area's targets are merged from that point, so the
 * areas play one after another.
 */
using System.Collections.Generic;
using ClientMV.Presentation;
using ClientMV.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using EvtaRel;
using Melvezo;

namespace ClientMV
{
    namespace DuelScene
    {
        /// <summary>
        /// 死の恐怖
        /// </summary>
        public class FearOfDeathMessage : TriggerPresentationMessageBase
        {
            /// <summary>
            /// The base slot of the area that this message covers.
            /// </summary>
            public Slot Area;
        }

        /// <summary>
        /// 死の恐怖（エリア選択単位）
        /// </summary>
        public class FearOfDeathMessageShot : UnrolledShotBase
        {
            public FearOfDeathMessageShot(global::EvtaRel.Duel.Duel duel, TriggerPresentationData triggerData, string fromName, List<Slot> targets, List<IExecution> innerExecutions)
                : base(triggerData)
            {
                Melvezo.EnumDictionary<global::EvtaRel.SlotEnum, PresentationShotBase> shotDictionary = new EnumDictionary<SlotEnum, PresentationShotBase>();

                var battlefield = Melvezo.GameSystem.FindModule<BattlefieldModule>();

                var damageTime = PresentationTimingConstants.TriggerBasic;

                // ダメージ演出を辞書化
                foreach (var execution in innerExecutions)
                {
                    var query = new PresentationShotFactoryBase.QueryShot(execution, duel);
                    // Only executions that produce a shot and are SetCharacterHp are kept; any
                    // other execution is left out of this presentation.
                    if (query.Query())
                    {
                        if (execution is SetCharacterHp)
                        {
                            var damageInfo = execution as SetCharacterHp;

                            var damagedSlot = battlefield.GetSlot(damageInfo.CardId).SlotEnum;
                            shotDictionary.Add(damagedSlot, query.Shot);
                        }
                    }
                }

                // 各エリアの基準スロット
                SlotEnum[] areas = new SlotEnum[]
                {
                    SlotEnum.Slot4,
                    SlotEnum.Slot11,
                    SlotEnum.Slot5,
                    SlotEnum.Slot10,
                };

                // キャラが存在しないならリストから除外
                targets.RemoveAll(t => t.Character == null);

                // エリアに合った攻撃対象群を作成
                for (int i = 0; i < areas.Length; i++)
                {
                    // By this point the caller's targets list has lost its slots without a
                    // character, and each area takes its matches out of the same list. Every area
                    // queues its message and adds TriggerBasic even when it has no targets, so the
                    // four areas always take at least 4 × TriggerBasic.
                    List<Slot> areaSlots = new List<Slot>();
                    // The loop walks backwards so that removing the current entry keeps the
                    // remaining indexes valid. Because matched slots are removed, no slot can join
                    // a later area. With base index n, indices n, n+1, n-3 and n-2 match; for
                    // example, 5 gives 5, 6, 2 and 3.
                    for (int j = targets.Count - 1; j >= 0; j--)
                    {
                        if (targets[j].Index == areas[i].GetIndex()
                            || targets[j].Index == areas[i].GetIndex() + 1
                            || targets[j].Index == areas[i].GetIndex() - 3
                            || targets[j].Index == areas[i].GetIndex() - 2)
                        {
                            areaSlots.Add(targets[j]);
                            targets.Remove(targets[j]);
                        }
                    }

                    // エリアにメッセージ追加
                    messages.Add(duration, new FearOfDeathMessage() { Trigger = triggerData, Targets = areaSlots, Area = battlefield.GetSlot(areas[i]) });
                    // エリア演出の時間
                    duration += damageTime;

                    // Every target shot in this area starts at this time.
                    var damageDuration = duration;
                    // 攻撃対象単位でダメージ演出を積む
                    foreach (var target in areaSlots)
                    {
                        PresentationShotBase targetShot;
                        if (shotDictionary.TryGetValue(target.SlotEnum, out targetShot))
                        {
                            // Targets with no shot in the dictionary are skipped, and duration
                            // ends up as the value returned by the last Merge call.
                            duration = Merge(targetShot, damageDuration);
                        }
                    }
                }
            }
        }
    }
}
