/*
 * Adds one message carrying the target count at the current time and nothing else. Duration is
 * left unchanged, so the shot takes no time of its own.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 巨大地震 移動トリガーショット
    /// </summary>
    public class MassiveEarthquakeMoveTriggerShot : TriggerShotBase
    {
        public MassiveEarthquakeMoveTriggerShot(TriggerPresentationData trigger, List<Slot> targets)
            : base(trigger)
        {
            //移動トリガーに合わせてダメージ数表記を変えるためにターゲット数を保存しておく
            messages.Add(duration, new MassiveEarthquakeRegisterTargetCount() { Count = targets.Count });
        }
    }
}
