/*
 * A RandomBox that registers RandomBoxModule on demand when none exists and adds an unregister
 * step to the close callback, so the module is removed once the reveal closes.
 * PlayWithOpeningPresentation plays the pack-opening animation first, and that animation calls
 * Play.
 */
namespace ClientMV.UI.Shop {
    using Melvezo;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class RandomBoxOnAnyWhere : RandomBox {
        public RandomBoxOnAnyWhere(List<string> cardNames, Action onClosedRandomBox, RandomBoxCardPackData randomBoxCardPackData) :
                base(cardNames, onClosedRandomBox, randomBoxCardPackData) {
            // Delegates combined with += run in order, so unregistering happens after the caller's
            // own close callback.
            onClosedAction += UnregisterRandomModuleAction();
        }

        public override void Play() {
            if (IsRandomBoxModuleNotRegistered()) {
                RegisterRandomBoxModule();
            }

            PlayRandomBoxWith(CardNames, onClosedAction);
        }

        public void PlayWithOpeningPresentation() {
            RandomBoxOpeningPresentation randomBoxOpeningPresentation =
                new RandomBoxOpeningPresentation(this, randomBoxCardPackData);

            randomBoxOpeningPresentation.PlayPresentationAndOpenRandomBoxOn(Camera.main);
        }

        private void RegisterRandomBoxModule() {
            GameSystem.RegisterModule(new RandomBoxModule(), ModulePriority.Default);
        }

        private void UnregisterRandomBoxModule() {
            GameSystem.UnregisterModule<RandomBoxModule>();
        }

        private Action UnregisterRandomModuleAction() {
            return () => UnregisterRandomBoxModule();
        }
    }
}
