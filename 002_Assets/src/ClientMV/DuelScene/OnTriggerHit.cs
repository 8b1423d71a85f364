/*
 * Announces a hit through a presentation message whose sole payload is an int card ID, stored
 * unchecked.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene {
    /// <summary>
    /// トリガー被弾時に送られるメッセージ
    /// </summary>
    public class OnTriggerHit : PresentationMessageBase {
        public int CardID;

        public OnTriggerHit(int cardID) {
            this.CardID = cardID;
        }
    }
}
