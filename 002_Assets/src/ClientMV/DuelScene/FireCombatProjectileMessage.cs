/*
 * Bundles what a combat projectile effect needs into a presentation message: both combat targets,
 * the projectile data, start and end pivots, and a callback taking two Vector3 values. Nothing
 * here validates, fires or invokes them.
 */
using System;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene {
    /// <summary>
    /// 戦闘の投射物演出発火メッセージ
    /// </summary>
    public class FireCombatProjectileMessage : PresentationMessageBase {
        public CombatTargetData Defender;
        public CombatTargetData Attacker;
        public ProjectileData ProjectileData;
        public TriggerPrefab StartPivot;
        public TriggerPrefab EndPivot;
        public System.Action<Vector3, Vector3> OnComplete;

        /// <summary>
        /// Takes the attacker before the defender, though the fields declare Defender first; both
        /// share one type, so swapped arguments still compile.
        /// </summary>
        public FireCombatProjectileMessage(CombatTargetData attacker, CombatTargetData defender, ProjectileData projData, TriggerPrefab startPivot, TriggerPrefab endPivot, Action<Vector3, Vector3> onComplete) {
            this.Defender = defender;
            this.Attacker = attacker;
            this.ProjectileData = projData;
            this.StartPivot = startPivot;
            this.EndPivot = endPivot;
            this.OnComplete = onComplete;
        }
    }
}
