/*
 * Carries a slot-to-slot projectile effect request as a presentation message: the source and
 * target slots, the projectile data, fire and end pivots, and a callback taking two Vector3
 * values.
 */
using System;
using System.Linq;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene {
    /// <summary>
    /// トリガーによる投射物演出発火メッセージ
    /// </summary>
    public class FireTriggerProjectileMessage : PresentationMessageBase {
        public Slot From;
        public Slot Target;
        public ProjectileData ProjectileData;
        public TriggerPrefab FirePivot;
        public TriggerPrefab EndPivot;
        public System.Action<Vector3, Vector3> OnComplete;

        /// <summary>
        /// Assigns the arguments unchanged; from and target are both Slot, so their order at call
        /// sites matters.
        /// </summary>
        public FireTriggerProjectileMessage(Slot from, Slot target, ProjectileData projData, TriggerPrefab firePivot, TriggerPrefab endPivot, Action<Vector3, Vector3> onComplete) {
            this.From = from;
            this.Target = target;
            this.ProjectileData = projData;
            this.FirePivot = firePivot;
            this.EndPivot = endPivot;
            this.OnComplete = onComplete;
        }
    }
}
