/*
 * Requests playing a prefab on a Character rather than a slot, bundling the character, the prefab,
 * a pivot prefab and a callback that takes a GameObject.
 */
using System;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene {
    /// <summary>
    /// キャラクター向けのプレハブ再生を行うメッセージ
    /// </summary>
    public class PlayPrefabCharacterTriggerMessage : PresentationMessageBase {
        public TriggerPrefab Prefab;
        public TriggerPrefab Pivot;
        public Character Character;
        public System.Action<GameObject> InitAction;

        /// <summary>
        /// Takes the character first, while the fields list Prefab first; the values are stored
        /// unchecked.
        /// </summary>
        public PlayPrefabCharacterTriggerMessage(Character character, TriggerPrefab prefab, TriggerPrefab pivot, Action<GameObject> initAction) {
            this.Character= character;
            this.Prefab = prefab;
            this.Pivot = pivot;
            this.InitAction = initAction;
        }
    }
}
