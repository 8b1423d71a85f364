/*
 * Reuses the Star Lord annihilation presentation with the same blink, messages and length, and
 * leaves bounceUp at its default. On top of that it adds two scan prefabs at the life-gauge UI
 * position, both at "ScanStartTime".
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// アイアンマン エンドゲーム トリガーショット
    /// </summary>
    public class IronManEndGameTriggerShot : StarLordAnnihilationConquestTriggerShot
    {
        public IronManEndGameTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, int sourceCardID, string sourceCardName)
            : base(trigger, from, targets, sourceCardID, sourceCardName)
        {
            //突入演出
            TriggerMessage.PlayPrefabUI(messages, Timing["ScanStartTime"], Prefab["MyScan"], EffectUIPosition.LifeGauge, PlayerNo.Player1);
            // Player1 gets the "MyScan" prefab and Player2 gets "OppScan".
            TriggerMessage.PlayPrefabUI(messages, Timing["ScanStartTime"], Prefab["OppScan"], EffectUIPosition.LifeGauge, PlayerNo.Player2);
        }
    }
}
