/*
 * A debug panel that lists every AIMode value in a dropdown and shows a chosen player's current
 * mode. On confirm it queues a SetAIScript duel action for that player and dispatches "CloseMenu".
 * UpdateAIModeMenu must run before the confirm button so that targetPlayerNo holds the intended
 * player.
 */
using UnityEngine;
using UnityEngine.UI;
using EvtaRel;
using Melvezo;
using ClientMV.DuelScene;
using ClientMV.Localization;


namespace ClientMV.DebugMenu
{
    public class ChangeAIMode : MonoBehaviour
    {
        private Dropdown dropdownMenu;
        /// <summary>
        /// Set only by UpdateAIModeMenu. Until then it keeps the default PlayerNo value.
        /// </summary>
        private PlayerNo targetPlayerNo;

        private void Awake()
        {
            InitDropDownMenu();
        }
        private void InitDropDownMenu()
        {
            dropdownMenu = base.gameObject.GetComponentInChildren<Dropdown>();
            var values = System.Enum.GetValues(typeof(EvtaRel.Duel.AI.AIMode));
            foreach (var value in values)
            {
                dropdownMenu.options.Add(new Dropdown.OptionData(value.ToString()));
            }
            dropdownMenu.value = 0;
            FontManager.CheckDefaultFont(dropdownMenu.captionText).text = dropdownMenu.options[dropdownMenu.value].text;
        }

        /// <summary>
        /// 현재 AIMode를 기준으로 AIMode 드롭다운 재갱신
        /// </summary>
        public void UpdateAIModeMenu(PlayerNo playerNo, EvtaRel.Duel.AI.AIMode currentAIMode)
        {
            targetPlayerNo = playerNo;
            FontManager.CheckDefaultFont(dropdownMenu.captionText).text = currentAIMode.ToString();
            // The option index equals the enum's integer value only while AIMode values run from 0
            // upward in declaration order, the same order in which InitDropDownMenu added them.
            dropdownMenu.value = (int)currentAIMode;
        }


        /// <summary>
        /// AIMode 변경 버튼이 클릭됐을 때
        /// </summary>
        public void OnChangeButtonClicked()
        {
            // The mode is recovered from the selected option's text, not from its index.
            var selectedAIMode = EnumEx.Parse<EvtaRel.Duel.AI.AIMode>(dropdownMenu.options[dropdownMenu.value].text, false);

            var mainModule = GameSystem.FindModule<DuelSceneMainModule>();
            var duelModule = GameSystem.FindModule<DuelModule>();

            // The action is issued as the local player but targets the player stored by
            // UpdateAIModeMenu.
            duelModule.AddDuelAction(new EvtaRel.Duel.Action.SetAIScript(mainModule.MyPlayerNo, targetPlayerNo, selectedAIMode));
            new DebugMenuMessage().Dispatch("CloseMenu");
        }
    }
}
