/*
 * Requests a UI effect prefab at an EffectUIPosition, optionally tied to one player, with a
 * callback that takes a GameObject.
 */
using System;
using EvtaRel;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene {
    /// <summary>
    /// UIエフェクトのプレハブ再生を行うメッセージ
    /// </summary>
    public class PlayPrefabUITriggerMessage : PresentationMessageBase {
        public EffectUIPosition Position;
        public TriggerPrefab Prefab;
        /// <summary>
        /// Nullable, so null is carried through as a value distinct from any PlayerNo; the
        /// constructor does not replace it.
        /// </summary>
        public PlayerNo? TargetPlayerNo;
        public System.Action<GameObject> InitAction;

        public PlayPrefabUITriggerMessage(
            EffectUIPosition position, TriggerPrefab prefab, PlayerNo? targetPlayerNo, Action<GameObject> initAction) {
            this.Position = position;
            this.Prefab = prefab;
            this.TargetPlayerNo = targetPlayerNo;
            this.InitAction = initAction;
        }
    }
}
