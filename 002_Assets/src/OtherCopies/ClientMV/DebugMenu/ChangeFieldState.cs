/*
 * Debug panel for editing each battlefield slot's cosmic cube count (0 to 3) and lock state.
 * InitMenu finds a Dropdown_n and a Toggle_n child for each slot, wires their change listeners and
 * loads the current state. UpdateFieldStateMenu copies slot state into the controls and records it
 * in originCounts and originLockStates. The change listeners tint controls that differ from those
 * records. The two buttons queue a ChangeCosmicCubeScript or ChangeSlotLockScript action only for
 * slots whose value changed, then close the menu.
 */
using ClientMV.DebugMenu;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using ClientMV.DuelScene;
using Melvezo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Localization;

namespace ClientMV.DebugMenu
{
    public partial class ChangeFieldState : MonoBehaviour
    {
        private void Awake()
        {
            InitMenu();
        }

        private void InitMenu()
        {
            // These four lists run parallel and the other methods index them by slot number, so
            // they line up only when every slot from 1 to Size has both its Dropdown and its
            // Toggle child.
            dropdowns = new List<Dropdown>();
            originCounts = new List<int>();
            toggles = new List<Toggle>();
            originLockStates = new List<bool>();

            Duel duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;
            for (int i = 0; i < duel.Battlefield.Size; ++i)
            {
                // Child names are 1-based: slot 0 uses "Dropdown_1".
                Dropdown dropdown = gameObject.FindChildByName<Dropdown>("Dropdown_" + (i + 1).ToString());
                if (dropdown != null)
                {
                    dropdown.onValueChanged.AddListener(UpdateState);

                    // Options "0" to "3" make the dropdown index equal to the cube count.
                    for (int j = 0; j <= 3; ++j)
                    {
                        dropdown.options.Add(new Dropdown.OptionData(j.ToString()));
                    }

                    dropdowns.Add(dropdown);
                    originCounts.Add(0);
                }

                Toggle toggle = gameObject.FindChildByName<Toggle>("Toggle_" + (i + 1).ToString());
                if (toggle != null)
                {
                    toggle.onValueChanged.AddListener(UpdateLockState);

                    toggles.Add(toggle);
                    originLockStates.Add(false);
                }
            }

            UpdateFieldStateMenu();
        }

        /// <summary>
        /// The selected item is ignored, and every slot is rechecked against its recorded count.
        /// </summary>
        private void UpdateState(int item)
        {
            Duel duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;

            for (int i = 0; i < duel.Battlefield.Size; ++i)
            {
                // A value of -1 marks a slot that UpdateFieldStateMenu disabled, and it is
                // compared as 0.
                int count = (dropdowns[i].value == -1 ? 0 : dropdowns[i].value);
                if (originCounts[i] == count)
                {
                    dropdowns[i].captionText.color = Color.black;
                }
                else
                {
                    dropdowns[i].captionText.color = Color.blue;
                }
            }
        }

        public void UpdateFieldStateMenu()
        {
            Duel duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;
            Battlefield battlefield = duel.Battlefield;
            // Slots missing from the returned dictionary are treated as holding 0 cubes.
            EnumDictionary<SlotEnum, int> cubicCubeInfo = battlefield.FindCosmicCubeSlot();

            for (int i = 0; i < duel.Battlefield.Size; ++i)
            {
                int count = 0;
                if (cubicCubeInfo.ContainsKey((SlotEnum)i))
                {
                    count = cubicCubeInfo[(SlotEnum)i];
                }

                Slot slot = battlefield.GetSlot((SlotEnum)i);
                dropdowns[i].captionText.color = Color.black;
                // Only empty, unlocked slots can be edited; the others get -1 and a blank caption,
                // so OnChangeButtonClicked skips them.
                if (slot.GetCharacter() == null && slot.IsLocked() == false)
                {
                    dropdowns[i].interactable = true;
                    dropdowns[i].value = count;
                    FontManager.CheckDefaultFont(dropdowns[i].captionText).text = count.ToString();
                }
                else
                {
                    dropdowns[i].interactable = false;
                    dropdowns[i].value = -1;
                    FontManager.CheckDefaultFont(dropdowns[i].captionText).text = string.Empty;
                }
                // The loaded count is recorded even for disabled slots, so it is the baseline both
                // for tinting and for deciding which actions to send.
                originCounts[i] = count;

                // A slot's lock toggle is disabled when the slot holds a character or a resource,
                // but it still shows the current lock state.
                if (slot.GetCharacter() != null || slot.HasResource())
                {
                    toggles[i].interactable = false;
                }
                else
                {
                    toggles[i].interactable = true;
                }
                toggles[i].isOn = slot.IsLocked();
                originLockStates[i] = slot.IsLocked();
                toggles[i].GetComponentInChildren<Text>().color = Color.white;
            }
        }

        public void OnChangeButtonClicked()
        {
            Duel duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;
            DuelModule duelModule = GameSystem.FindModule<DuelModule>();

            for (int i = 0; i < duel.Battlefield.Size; ++i)
            {
                // Example: a slot loaded with 1 and set to 3 queues ChangeCosmicCubeScript(slot,
                // 3); unchanged or disabled slots send nothing.
                if (dropdowns[i].value != -1 && originCounts[i] != dropdowns[i].value)
                {
                    int count = dropdowns[i].value;
                    duelModule.AddDuelAction(new ChangeCosmicCubeScript(duel.MyPlayerNo, (SlotEnum)i, count));
                }
            }

            new DebugMenuMessage().Dispatch("CloseMenu");
        }
        /// <summary>
        /// The bool argument is ignored; each toggle is compared with its recorded lock state and
        /// turns blue if it differs.
        /// </summary>
        private void UpdateLockState(bool nouse)
        {
            Duel duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;

            for (int i = 0; i < duel.Battlefield.Size; ++i)
            {
                if (originLockStates[i] == toggles[i].isOn)
                {
                    toggles[i].GetComponentInChildren<Text>().color = Color.white;
                }
                else
                {
                    toggles[i].GetComponentInChildren<Text>().color = Color.blue;
                }
            }
        }

        public void OnChangeLockStateButtonClicked()
        {
            Duel duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;
            DuelModule duelModule = GameSystem.FindModule<DuelModule>();

            for (int i = 0; i < duel.Battlefield.Size; ++i)
            {
                // Only toggles that differ from the recorded state produce a lock action, carrying
                // the new isOn value.
                if (originLockStates[i] != toggles[i].isOn)
                {
                    bool isLock = toggles[i].isOn;
                    duelModule.AddDuelAction(new ChangeSlotLockScript(duel.MyPlayerNo, (SlotEnum)i, isLock));
                }
            }

            new DebugMenuMessage().Dispatch("CloseMenu");
        }
    }
}
