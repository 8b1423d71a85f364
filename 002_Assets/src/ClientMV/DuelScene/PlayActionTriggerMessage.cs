/*
 * Defines two presentation messages that wrap a callback: one holds a parameterless Action, the
 * other holds an Action<Slot> with the Slot it concerns. Neither class calls its callback.
 */
using System;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene {
    /// <summary>
    /// アクション再生とスロット渡しトリガー発火メッセージ
    /// </summary>
    public class PlayActionTriggerMessage : PresentationMessageBase {
        public System.Action Action;

        public PlayActionTriggerMessage(System.Action action) {
            this.Action = action;
        }
    }

    /// <summary>
    /// Target and Action are stored side by side; nothing here passes one to the other.
    /// </summary>
    public class PlayActionSlotTriggerMessage : PresentationMessageBase {
        public Slot Target;
        public System.Action<Slot> Action;

        public PlayActionSlotTriggerMessage( Slot target, System.Action<Slot> action) {
            this.Target = target;
            this.Action = action;
        }
    }
}
