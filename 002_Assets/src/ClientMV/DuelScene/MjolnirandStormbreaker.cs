/*
 * Places two weapon prefabs at the first target and plays hits along two lines through it.
 * targets[0] is the center, and each line takes the targets whose Index differs by 4 or by 2. Each
 * line is ordered so that its first entry exists, and each prefab's Pivot is rotated on Z to match
 * that order. All six line entries, nulls included, are then walked in order, each one HitInterval
 * later than the one before, and hit prefabs and damage are queued only for slots that hold a
 * character.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using DG.Tweening;
using EvtaRel.Data;
using Melvezo;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class MjolnirandStormbreaker : TriggerShotBase
    {
        public MjolnirandStormbreaker(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            List<Slot> MjolnirTargets;
            List<Slot> StormbreakerTargets;
            List<Slot> HitTargets;
            {
                // Precondition: targets must not be empty, because indexing an empty list throws
                // here.
                var centerTarget = targets[0];
                // Find returns null when no target has the wanted Index, so entries 0 and 2 can be
                // null; for example, center Index 5 with no Index 9 gives [null, center, Index 1].
                MjolnirTargets = new List<Slot>()
                {
                    targets.Find(x => x.Index == (centerTarget.Index + 4)),
                    centerTarget,
                    targets.Find(x => x.Index == (centerTarget.Index - 4)),
                };

                int mjolnirAngle = 45;

                //一列目が盤面上にいない場合
                if(MjolnirTargets[0] == null)
                {
                    // When the +4 slot is missing, the list is reversed so that the -4 neighbour
                    // leads, and the angle becomes 225, which is 45 plus 180.
                    mjolnirAngle = 225;

                    //順番逆にする
                    MjolnirTargets.Reverse();
                }
                StormbreakerTargets = new List<Slot>()
                {
                    targets.Find(x => x.Index == (centerTarget.Index + 2)),
                    centerTarget,
                    targets.Find(x => x.Index == (centerTarget.Index - 2)),
                };

                // This line follows the same rule with an offset of 2 and a base angle of -45,
                // which becomes -225 when the list is reversed.
                int stormbreakerAngle = -45;
                if(StormbreakerTargets[0] == null)
                {
                    stormbreakerAngle = -225;
                    StormbreakerTargets.Reverse();
                }

                //被弾対象
                HitTargets = new List<Slot>();
                // HitTargets always holds six entries, the Mjolnir list first and then the
                // Stormbreaker list; the center appears in both, so it gets two hit steps.
                HitTargets.AddRange(MjolnirTargets);
                HitTargets.AddRange(StormbreakerTargets);

                //ミョルニルを盤面中央に再生
                TriggerMessage.PlayPrefab(messages, Timing["MjolnirStartTime"], centerTarget, Prefab["Mjolnir"],
                (go) =>
                {
                    // The spawned prefab is expected to have a child named Pivot, and only that
                    // child's Z rotation is replaced.
                    var pivot = go.FindChildByName("Pivot").transform;
                    pivot.localEulerAngles = pivot.localEulerAngles.OverrideZ(mjolnirAngle);
                });

                //ストームブレイカーを盤面中央に再生
                TriggerMessage.PlayPrefab(messages, Timing["StormBreakerStartTime"], centerTarget, Prefab["StormBreaker"],
                (go) =>
                {
                    var pivot = go.FindChildByName("Pivot").transform;
                    pivot.localEulerAngles = pivot.localEulerAngles.OverrideZ(stormbreakerAngle);
                });
            }

            // Each entry's hit starts HitInterval after the previous one. With HitStartTime 1.0
            // and an interval of 0.2, the six entries start at 1.0, 1.2, 1.4, 1.6, 1.8 and 2.0.
            float attackStartTime = Timing["HitStartTime"];
            //HitStartをずらしながら，攻撃演出を再生
            //各ターゲット
            foreach(var target in HitTargets)
            {
                //ミョルニルで列が抜ける時があるため，nullをいれた
                //HitStartをずらしながら，各ターゲットに攻撃演出を再生
                if(target != null && target.HasCharacter)
                {
                    TriggerMessage.PlayPrefab(messages, attackStartTime, target, Prefab["MagicHit"]);
                    TriggerMessage.PlayPrefab(messages, attackStartTime, target, Prefab["LightningHit"]);

                    //被ダメージ
                    TriggerMessage.PlayDamaged(messages,
                                            attackStartTime,
                                            target,
                                            trigger.HitData);
                }

                // The interval is added even for null or empty slots, so a gap keeps its place in
                // the rhythm.
                attackStartTime += Timing["HitInterval"];
            }

            // The length is trigger.Duration alone; the last hit, at HitStartTime plus five
            // intervals, is not checked against it.
            duration += trigger.Duration;
        }
    }
}
