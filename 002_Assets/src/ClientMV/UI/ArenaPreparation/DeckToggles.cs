/*
 * Manages the deck selection toggles of the arena preparation screen: numbered deck toggles under
 * a right-hand group, plus a mode toggle and a recent toggle. Awake wires each toggle's
 * value-changed listener and builds one list indexed by deck index. Selecting a toggle updates
 * currentDeckIndex and dispatches SelectDeckCall. InitDeckToggle sets the labels and which toggles
 * can be used, and SetDeckToggleIndex selects a deck from code.
 */
using EvtaRel.Duel;
using Melvezo;
using ClientMV.Sound;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ClientMV.UI.ArenaPreparation
{
    public class DeckToggles : MVUIPartBehaviour
    {
        public class InitDeckToggle : MessageBase
        {
            public DuelParameter.DuelType DuelType;
            public int DeckCount;
            public bool EnableRecent;
            public bool EnableMode;
        }

        public class SetDeckToggleIndex : MessageBase
        {
            public int Index;
            public bool MuteSound;
        }

        public class SelectDeckCall : MessageBase
        {
            public int Index;
            public bool PlayLeaderVoice;
        }

        [SceneObject("./DeckToggle_Mode/Text")] Text modeToggleText;
        [SceneObject("./DeckToggle_Recent/Text")] Text recentToggleText;
        [SceneObject("./DeckToggleGroup_Right")] Transform deckToggleGroup;

        [SceneObject("./DeckToggle_Mode")] Toggle modeToggle;
        [SceneObject("./DeckToggle_Recent")] Toggle recentToggle;

        /// <summary>
        /// These indices address the toggles list, where mode and recent are appended after the
        /// deck toggles. They land on those two toggles only when five deck toggles are found:
        /// decks at 0 to 4, mode at 5, recent at 6.
        /// </summary>
        const int MODE_DECK_INDEX = 5;
        const int RECENT_DECK_INDEX = 6;
        int currentDeckIndex;
        /// <summary>
        /// While true, selections still dispatch SelectDeckCall, but with PlayLeaderVoice false and
        /// no click sound.
        /// </summary>
        bool muteSound;
        List<Toggle> toggles;

		protected override void Awake()
		{
            base.Awake();
            DeckToggleInit();
        }

        /// <summary>
        /// Init Deck Toggle
        /// </summary>
        [Handler]
        void Handler(InitDeckToggle msg)
        {
            muteSound = true;

            var modeTextKey = $"Text/DuelTypeNameUpper/{msg.DuelType.ToString()}";
            TextTranslatorEx.SetTextTranslator(modeToggleText, modeTextKey);
            TextTranslatorEx.SetTextTranslator(recentToggleText, "Text/DeckToggles/Recent");

            foreach (var toggle in deckToggleGroup.GetComponentsInChildren<Toggle>())
            {
                var siblingIndex = toggle.transform.GetSiblingIndex();
                // Sibling index decides availability: with DeckCount 3, toggles at 0, 1 and 2 stay
                // usable, and those at 3 and 4 are disabled.
                var interactable = siblingIndex < msg.DeckCount;
                toggle.interactable = interactable;
                toggle.isOn = false;
            }

            modeToggle.interactable = msg.EnableMode;
            recentToggle.interactable = msg.EnableRecent;

            muteSound = false;
        }

        /// <summary>
        /// Set Deck Index
        /// </summary>
        [Handler]
        void Handler(SetDeckToggleIndex msg)
        {
            muteSound = msg.MuteSound;
            // While the mode toggle is usable, the requested index is ignored and the mode deck is
            // chosen.
            currentDeckIndex = modeToggle.interactable == false ? msg.Index : MODE_DECK_INDEX;
            // currentDeckIndex is set before the toggle is turned on, so the toggle's listener
            // sees the same index and returns. That is why this handler dispatches SelectDeckCall
            // itself, without PlayLeaderVoice and with no click sound.
            toggles[currentDeckIndex].isOn = true;

            var callMsg = new SelectDeckCall();
            callMsg.Index = currentDeckIndex;
            callMsg.Dispatch();
            muteSound = false;
        }


        void DeckToggleInit()
        {
            toggles = new List<Toggle>();
            // GetComponentsInChildren skips inactive objects, so a toggle that is inactive at
            // Awake gets no listener and shifts the list positions of the toggles after it.
            foreach (var deckToggle in deckToggleGroup.GetComponentsInChildren<Toggle>())
            {
                deckToggle.onValueChanged.AddListener(isOn =>
                {
                    var newIndex = deckToggle.transform.GetSiblingIndex();
                    // Turning a toggle off, or reselecting the current deck, sends nothing.
                    if (isOn == false || currentDeckIndex == newIndex)
                        return;

                    currentDeckIndex = newIndex;
                    var msg = new SelectDeckCall();
                    msg.Index = currentDeckIndex;
                    msg.PlayLeaderVoice = !muteSound;
                    msg.Dispatch();

                    if (muteSound == false)
                        SoundModule.PlayUISound(UISound.CheckboxUp, deckToggle.gameObject);
                });

                toggles.Add(deckToggle);
            }

            modeToggle.onValueChanged.AddListener(isOn =>
            {
                if (isOn == false || currentDeckIndex == MODE_DECK_INDEX)
                    return;

                currentDeckIndex = MODE_DECK_INDEX;
                var msg = new SelectDeckCall();
                msg.Index = currentDeckIndex;
                msg.PlayLeaderVoice = !muteSound;
                msg.Dispatch();

                if (muteSound == false)
                    SoundModule.PlayUISound(UISound.CheckboxUp, modeToggle.gameObject);
            });
            toggles.Add(modeToggle);

            recentToggle.onValueChanged.AddListener(isOn =>
            {
                if (isOn == false || currentDeckIndex == RECENT_DECK_INDEX)
                    return;

                currentDeckIndex = RECENT_DECK_INDEX;
                var msg = new SelectDeckCall();
                msg.Index = currentDeckIndex;
                msg.PlayLeaderVoice = !muteSound;
                msg.Dispatch();

                if (muteSound == false)
                    SoundModule.PlayUISound(UISound.CheckboxUp, recentToggle.gameObject);
            });

            toggles.Add(recentToggle);
        }
    }
}
