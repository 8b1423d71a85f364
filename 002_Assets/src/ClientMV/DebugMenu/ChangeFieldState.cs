/*
 * A debug panel for editing each battlefield slot's cosmic cube count and lock state. InitMenu
 * finds the numbered dropdown and toggle for each slot and fills the dropdowns with counts 0 to 3.
 * UpdateFieldStateMenu loads the duel's current values and records them as the originals. The
 * change handlers colour a control blue while it differs from its original. The two buttons queue
 * ChangeCosmicCubeScript or ChangeSlotLockScript only for the slots that differ, and then close
 * the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using EvtaRel;
using Melvezo;
using ClientMV.Localization;
using ClientMV.DuelScene;


namespace ClientMV.DebugMenu
{
    public class ChangeFieldState : MonoBehaviour
    {
        /// <summary>
        /// Parallel lists indexed by slot number. The two origin lists hold the values captured by
        /// the last UpdateFieldStateMenu call.
        /// </summary>
        private List<Dropdown> dropdowns;
        private List<int> originCounts;
        private List<Toggle> toggles;
        private List<bool> originLockStates;

        private void Awake()
        {
            InitMenu();
        }

        private void InitMenu()
        {
            dropdowns = new List<Dropdown>();
            originCounts = new List<int>();
            toggles = new List<Toggle>();
            originLockStates = new List<bool>();
            //큐브 슬롯의 종료 개수
            var duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;

            //배틀필드 사이즈만큼 옵션메뉴 초기화
            for (var i = 0; i < duel.Battlefield.BattlefieldSize; ++i)
            {
                // Child names are one-based, so slot 0 uses "Dropdown_1".
                var dropdown = this.gameObject.FindChildByName<Dropdown>("Dropdown_" + (i+1).ToString());
                // A missing dropdown adds nothing to the lists. List positions match slot indices
                // only when every numbered child exists.
                if (dropdown != null)
                {
                    dropdown.onValueChanged.AddListener(UpdateState);
                    //큐브슬롯의 종료개수, 숫자로 초기화
                    for (var j = 0; j <= 3; ++j)
                    {
                        // Options "0" to "3" make each option index equal to the count it shows.
                        dropdown.options.Add(new Dropdown.OptionData(j.ToString()));
                    }
                    dropdowns.Add(dropdown);
                    originCounts.Add(0);
                }

                var toggle = this.gameObject.FindChildByName<Toggle>("Toggle_" + (i+1).ToString());
                if (toggle != null)
                {
                    toggle.onValueChanged.AddListener(UpdateLockState);
                    toggles.Add(toggle);
                    originLockStates.Add(false);
                }
            }
            UpdateFieldStateMenu(); //인터페이스 갱신
        }

        //옵션이 변경될 때 마다 폰트 색 갱신
        private void UpdateState(int item)
        {
            // The changed index is ignored. Every slot is rechecked against its original count.
            var duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;

            for (var i = 0; i < duel.Battlefield.BattlefieldSize; ++i)
            {
                // A value of -1 is treated as a count of 0 for this comparison.
                var count = dropdowns[i].value != -1 ? dropdowns[i].value : 0;
                if (originCounts[i] == count)
                    dropdowns[i].captionText.color = Color.black;
                else
                    dropdowns[i].captionText.color = Color.blue;
            }
        }

        // 디버그메뉴 인터페이스를 현재 게임 상황에 맞게 변경
        public void UpdateFieldStateMenu()
        {
            var duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;
            var battlefield = duel.Battlefield;
            // Slots absent from the returned map are shown with a count of 0.
            var cubeSlots = battlefield.FindCosmicCubeSlot();

            for (var i = 0; i < duel.Battlefield.BattlefieldSize; i++)
            {
                var count = 0;
                if (cubeSlots.ContainsKey((SlotEnum)i))
                {
                    count = cubeSlots[(SlotEnum)i];
                }

                var slot = battlefield.GetSlot((SlotEnum)i);
                dropdowns[i].captionText.color = Color.black;
                // Only empty, unlocked slots can have their count edited. Other slots get a blank
                // caption and a value of -1.
                if (slot.GetCharacter() == null && slot.IsLocked() == false)
                {
                    dropdowns[i].interactable = true;
                    dropdowns[i].value = (int)count;
                    FontManager.CheckDefaultFont(dropdowns[i].captionText).text = count.ToString();
                }
                else
                {
                    dropdowns[i].interactable = false;
                    dropdowns[i].value = -1;
                    FontManager.CheckDefaultFont(dropdowns[i].captionText).text = string.Empty;
                }
                // The original is recorded for disabled slots too, so the array always has one
                // entry per slot.
                originCounts[i] = count;

                // The lock toggle is disabled while the slot holds a character or a resource, but
                // it still shows the slot's lock state.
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

                var text = toggles[i].GetComponentInChildren<Text>();
                // White marks an unchanged lock state. UpdateLockState switches it to blue once
                // the toggle differs.
                text.color = Color.white;
            }
        }

        // 폰트 색이 변경된 것이 있을 시에만  필드상태 변경 적용
        public void OnChangeButtonClicked()
        {
            var duelModule = GameSystem.FindModule<DuelModule>();
            var duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;

            for (var i = 0; i < duel.Battlefield.BattlefieldSize; ++i)
            {
                // Only editable slots whose count changed queue an action. For example, slot 2
                // with original 1 set to 3 queues ChangeCosmicCubeScript(MyPlayerNo, slot 2, 3).
                if (dropdowns[i].interactable && originCounts[i] != dropdowns[i].value)
                {
                    var count = dropdowns[i].value;
                    duelModule.AddDuelAction(new EvtaRel.Duel.Action.ChangeCosmicCubeScript(duel.MyPlayerNo, (SlotEnum)i, count));
                }
            }
            // This button sends only count changes. Pending lock edits are not queued before the
            // menu closes.
            new DebugMenuMessage().Dispatch("CloseMenu");
        }

        /// <summary>
        /// toggle이 바뀔 때마다 체크해서 색을 바꿔준다.
        /// </summary>
        private void UpdateLockState(bool nouse)
        {
            // The changed value is ignored. Every toggle is rechecked against its original lock
            // state.
            var duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;

            for (var i = 0; i < duel.Battlefield.BattlefieldSize; ++i)
            {
                if (originLockStates[i] == toggles[i].isOn)
                {
                    var text = toggles[i].GetComponentInChildren<Text>();
                    text.color = Color.white;
                }
                else
                {
                    var text = toggles[i].GetComponentInChildren<Text>();
                    text.color = Color.blue;
                }
            }
        }

        /// <summary>
        /// 해당 버튼이 눌렸을 때, 변환된 값을 기준으로 스크립트를 넣어준다.
        /// </summary>
        public void OnChangeLockStateButtonClicked()
        {
            var duelModule = GameSystem.FindModule<DuelModule>();
            var duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;

            for (var i = 0; i < duel.Battlefield.BattlefieldSize; ++i)
            {
                // Unlike the count button, this check does not look at whether the toggle is
                // interactable.
                if (originLockStates[i] != toggles[i].isOn)
                {
                    var isOn = toggles[i].isOn;
                    duelModule.AddDuelAction(new EvtaRel.Duel.Action.ChangeSlotLockScript(duel.MyPlayerNo, (SlotEnum)i, isOn));
                }
            }
            new DebugMenuMessage().Dispatch("CloseMenu");
        }
    }
}
