/*
 * Carries a damage effect request aimed at a Leader rather than a Slot: the target leader and the
 * prefab to play, both stored unchecked.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene {
    /// <summary>
    /// キャラクター被弾エフェクト再生メッセージ
    /// </summary>
    public class PlayDamagedLeaderTriggerMessage : PresentationMessageBase {
        public Leader Target;
        public TriggerPrefab Prefab;

        public PlayDamagedLeaderTriggerMessage(Leader target, TriggerPrefab prefab) {
            this.Target = target;
            this.Prefab = prefab;
        }
    }
}
