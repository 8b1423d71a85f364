/*
 * Slot-targeted counterpart of PlayPrefabCharacterTriggerMessage that holds the target slot, the
 * prefab, a pivot prefab and a callback that takes a GameObject.
 */
using System;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene {
    /// <summary>
    /// プレハブ再生を行うメッセージ
    /// </summary>
    public class PlayPrefabTriggerMessage : PresentationMessageBase {
        public TriggerPrefab Prefab;
        public TriggerPrefab Pivot;
        public Slot Target;
        public System.Action<GameObject> InitAction;

        /// <summary>
        /// Stores the arguments as passed; this class never calls InitAction.
        /// </summary>
        public PlayPrefabTriggerMessage(Slot target, TriggerPrefab prefab, TriggerPrefab pivot, Action<GameObject> initAction) {
            this.Target = target;
            this.Prefab = prefab;
            this.Pivot = pivot;
            this.InitAction = initAction;
        }
    }
}
