/*
 * Drives the deck selection toggles: deck slots in a right-side group plus a mode toggle and a
 * recent toggle. Each selection becomes a deck index sent out as a SelectDeckCall. Awake registers
 * the listeners once; InitDeckToggle sets labels and which toggles can be used, and
 * SetDeckToggleIndex selects a deck from code. currentDeckIndex holds the selection and stops an
 * already selected toggle from dispatching again. muteSound suppresses the click sound and leader
 * voice.
 */
using System;
using System.Collections.Generic;
using ClientMV.Localization;
using ClientMV.Sound;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class DeckToggles : MVUIPartBehaviour
    {
        public class InitDeckToggle : MessageBase
        {
            public DuelType DuelType;
            public int DeckCount;
            public bool EnableRecent;
            public bool EnableMode;
        }

        public class SetDeckToggleIndex : MessageBase
        {
            public int Index;
            public bool MuteSound;
        }

        /// <summary>
        /// Sent on each selection; PlayLeaderVoice is false when the change came with sound muted.
        /// </summary>
        public class SelectDeckCall : MessageBase
        {
            public int Index;
            public bool PlayLeaderVoice;
        }

        [SceneObject("./DeckToggle_Mode/Text")] private Text modeToggleText;
        [SceneObject("./DeckToggle_Recent/Text")] private Text recentToggleText;
        [SceneObject("./DeckToggleGroup_Right")] private Transform deckToggleGroup;
        [SceneObject("./DeckToggle_Mode")] private Toggle modeToggle;
        [SceneObject("./DeckToggle_Recent")] private Toggle recentToggle;

        /// <summary>
        /// Positions of the mode and recent toggles in the toggles list, which holds the deck
        /// toggles first. They line up only when the group has exactly five deck toggles.
        /// </summary>
        private const int MODE_DECK_INDEX = 5;
        private const int RECENT_DECK_INDEX = 6;

        private int currentDeckIndex;
        private bool muteSound = false;
        private List<Toggle> toggles = null;

        protected override void Awake()
        {
            base.Awake();
            DeckToggleInit();
        }

        [Handler]
        private void Handler(InitDeckToggle msg)
        {
            muteSound = true;
            string modeKey = string.Format("Text/DuelTypeNameUpper/{0}", msg.DuelType.ToString());
            TextTranslatorEx.SetTextTranslator(modeToggleText, modeKey);

            TextTranslatorEx.SetTextTranslator(recentToggleText, "Text/DeckToggles/Recent");

            Toggle[] deckToggles = deckToggleGroup.GetComponentsInChildren<Toggle>();
            foreach (Toggle deckToggle in deckToggles)
            {
                int index = deckToggle.transform.GetSiblingIndex();
                // A deck toggle is usable only if its sibling index is below DeckCount. With 3
                // decks, indices 0 to 2 are enabled and the rest disabled.
                bool enable = index < msg.DeckCount;
                deckToggle.interactable = enable;
                // Turning toggles off selects nothing, since every listener ignores isOn false.
                deckToggle.isOn = false;
            }

            modeToggle.interactable = msg.EnableMode;
            recentToggle.interactable = msg.EnableRecent;

            muteSound = false;
        }

        [Handler]
        private void Handler(SetDeckToggleIndex msg)
        {
            muteSound = msg.MuteSound;
            // While the mode toggle is usable, it takes priority over the requested index.
            currentDeckIndex = modeToggle.interactable ? MODE_DECK_INDEX : msg.Index;
            // currentDeckIndex is set before isOn, so the listener this fires sees no change. The
            // call below is then the only SelectDeckCall, sent without leader voice.
            toggles[currentDeckIndex].isOn = true;
            new SelectDeckCall { Index = currentDeckIndex }.Dispatch();
            muteSound = false;
        }

        private void DeckToggleInit()
        {
            toggles = new List<Toggle>();

            Toggle[] deckToggles = deckToggleGroup.GetComponentsInChildren<Toggle>();
            foreach (Toggle deckToggle in deckToggles)
            {
                deckToggle.onValueChanged.AddListener((isOn) =>
                {
                    // The sibling index is the deck index, so the group's child order must match
                    // the order in which toggles are added to the list.
                    int index = deckToggle.transform.GetSiblingIndex();
                    if (isOn && currentDeckIndex != index)
                    {
                        currentDeckIndex = index;
                        new SelectDeckCall { Index = currentDeckIndex, PlayLeaderVoice = !muteSound }.Dispatch();
                        if (!muteSound)
                        {
                            SoundModule.PlayUISound(UISound.CheckboxUp, deckToggle.gameObject);
                        }
                    }
                });
                toggles.Add(deckToggle);
            }

            modeToggle.onValueChanged.AddListener((isOn) =>
            {
                if (isOn == false || currentDeckIndex == MODE_DECK_INDEX)
                {
                    return;
                }
                currentDeckIndex = MODE_DECK_INDEX;
                new SelectDeckCall { Index = currentDeckIndex, PlayLeaderVoice = !muteSound }.Dispatch();

                if (!muteSound)
                {
                    SoundModule.PlayUISound(UISound.CheckboxUp, modeToggle.gameObject);
                }
            });
            toggles.Add(modeToggle);

            recentToggle.onValueChanged.AddListener((isOn) =>
            {
                if (isOn == false || currentDeckIndex == RECENT_DECK_INDEX)
                {
                    return;
                }
                currentDeckIndex = RECENT_DECK_INDEX;
                new SelectDeckCall { Index = currentDeckIndex, PlayLeaderVoice = !muteSound }.Dispatch();
                if (!muteSound)
                {
                    SoundModule.PlayUISound(UISound.CheckboxUp, recentToggle.gameObject);
                }
            });
            toggles.Add(recentToggle);
        }
    }
}
