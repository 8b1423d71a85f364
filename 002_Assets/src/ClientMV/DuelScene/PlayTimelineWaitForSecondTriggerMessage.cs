/*
 * Holds a timeline prefab, an expire time and target slots, set by object initializer because
 * there is no constructor; if left unassigned, Targets stays null and ExpireTime stays 0.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene {
    /// <summary>
    /// タイムライン再生メッセージ
    /// </summary>
    public class PlayTimelineWaitForSecondTriggerMessage : PresentationMessageBase {
        public TriggerPrefab TimelinePrefab;
        public float ExpireTime;
        public List<Slot> Targets;
    }
}
