/*
 * Packs a resource transfer effect toward a player's board into a presentation message: the source
 * slot and pivot, the target player, two resource counts and a voice-mute flag.
 */
using System.Linq;
using EvtaRel;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene {
    /// <summary>
    /// リソースブロック発火リソース投射メッセージ
    /// </summary>
    public class FireResourceToBoardTriggerMessage : PresentationMessageBase {
        public int ResultResourceCount;
        public int ChangeResourceCount;
        public bool IsMuteGetResourceVoice;
        public Slot From;
        public PlayerNo TargetPlayerNo;
        public TriggerPrefab FromPivot;

        /// <summary>
        /// Stores each argument unchecked; the result and change counts are independent ints, so
        /// the caller must keep them consistent.
        /// </summary>
        public FireResourceToBoardTriggerMessage(int resultResourceCount, int changeResourceCount, bool isMuteGetResourceVoice, Slot from, PlayerNo targetPlayerNo, TriggerPrefab fromPivot) {
            this.From = from;
            this.TargetPlayerNo = targetPlayerNo;
            this.FromPivot = fromPivot;
            this.ResultResourceCount = resultResourceCount;
            this.ChangeResourceCount = changeResourceCount;
            this.IsMuteGetResourceVoice = isMuteGetResourceVoice;
        }

    }
}
