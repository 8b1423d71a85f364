/*
 * Carries a damage effect request for a slot: the CharacterHitData, the target Slot and the prefab
 * to play, each stored as passed with no checks.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene {
    /// <summary>
    /// キャラクター被弾エフェクト再生メッセージ
    /// </summary>
    public class PlayDamagedTriggerMessage : PresentationMessageBase {
        public CharacterHitData HitData;
        public Slot Target;
        public TriggerPrefab Prefab;

        public PlayDamagedTriggerMessage(CharacterHitData hitData, Slot target, TriggerPrefab prefab) {
            this.HitData = hitData;
            this.Target = target;
            this.Prefab = prefab;
        }
    }
}
