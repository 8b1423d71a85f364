/*
 * Binds each child of SlotLayer/Slots to the slot effect timeline and plays it, dispatching
 * SlotEffectEnd when the timeline completes. Initialize must run once before Play; an early Play
 * only logs an error.
 */
using System;
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;
using IxmeZa;

namespace ClientMV.PVPEntranceScene {
    [Obsolete]
    public class SlotEffect : Module {
        [SceneObject("EntranceRoot/Fx_Duel_Slot")]
        private PlayableDirectorHelper directorHelper;

        private GameObject slotLayer;

        private bool isInitialized;

        public void Initialize() {
            if (isInitialized)
                return;

            slotLayer = GameObjectEx.Find("SlotLayer/Slots");
            var childCount = slotLayer.transform.childCount;

            for (var i = 0; i < childCount; ++i) {
                Transform child = slotLayer.transform.GetChild(i);
                // Binding indices are offset by one: child 0 binds to index 1, child 1 to index 2.
                directorHelper.SetGenericBinding(i + 1, child.gameObject);
            }

            // The slots stay hidden until Play.
            slotLayer.SetActive(false);
            directorHelper.SetOnComplete(() => new EntranceMessage.SlotEffectEnd().Dispatch());
            isInitialized = true;
        }

        public void Play() {
            if (!isInitialized) {
                UnityEngine.Debug.LogError("SlotEffect 초기화 이전에 Play를 호출합니다");
                return;
            }

            slotLayer.SetActive(true);
            directorHelper.Play();
        }
    }
}
