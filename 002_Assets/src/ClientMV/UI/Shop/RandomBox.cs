/*
 * Holds a list of card names, a close callback and card pack data, and plays them through an
 * already registered RandomBoxModule. Play logs a warning and does nothing when no module is
 * registered. Subclasses reuse the protected lookup and PlayRandomBoxWith and change only how the
 * module is obtained.
 */
namespace ClientMV.UI.Shop {
    using ClientMV.UI.Modal;
    using EvtaRel;
    using Melvezo;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class RandomBox {
        public List<string> CardNames;
        protected Action onClosedAction;
        protected RandomBoxCardPackData randomBoxCardPackData;

        public RandomBox(List<string> cardNames, Action onClosed, RandomBoxCardPackData randomBoxCardPackData) {
            this.CardNames = cardNames;
            this.onClosedAction = onClosed;
            this.randomBoxCardPackData = randomBoxCardPackData;
        }

        public virtual void Play() {
            if (IsRandomBoxModuleNotRegistered()) {
                Debug.LogWarning($"{nameof(RandomBoxModule)}이 Register 되어있지 않습니다. {nameof(RandomBoxOnAnyWhere)} 사용을 고려해보세요");
                return;
            }

            PlayRandomBoxWith(CardNames, onClosedAction);
        }

        /// <summary>
        /// Initialize must come before Play, because the module's Play refuses to run until
        /// Initialize has been called.
        /// </summary>
        protected void PlayRandomBoxWith(List<string> cardNameList, Action onClosed) {
            RandomBoxModule randomBoxModule = FindRandomBoxModule();
            randomBoxModule.Initialize(cardNameList, onClosed);
            randomBoxModule.Play();
        }

        protected RandomBoxModule FindRandomBoxModule() {
            return GameSystem.FindModule<RandomBoxModule>();
        }

        protected bool IsRandomBoxModuleNotRegistered() {
            return FindRandomBoxModule() == null;
        }
    }
}
