/*
 * Debug panel that lets the user pick an AIMode for a player and sends it to the duel. Awake fills
 * a dropdown with every AIMode name. UpdateAIModeMenu then stores the target player and shows that
 * player's current mode. OnChangeButtonClicked parses the chosen option back into an AIMode,
 * queues a SetAIScript action on the DuelModule and closes the menu, so UpdateAIModeMenu has to
 * run first to set targetPlayerNo.
 */
using ClientMV.DebugMenu;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using Melvezo;
using System;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Localization;

namespace ClientMV.DebugMenu
{
    public partial class ChangeAIMode : MonoBehaviour
    {
        private void Awake()
        {
            InitDropDownMenu();
        }

        private void InitDropDownMenu()
        {
            dropdownMenu = gameObject.GetComponentInChildren<Dropdown>();

            // Options are added in enum declaration order, so an option's index matches the enum's
            // integer value only when the values run 0, 1, 2 without gaps.
            Array values = Enum.GetValues(typeof(AIMode));

            foreach (object value in values)
            {
                dropdownMenu.options.Add(new Dropdown.OptionData(value.ToString()));
            }

            dropdownMenu.value = 0;
            FontManager.CheckDefaultFont(dropdownMenu.captionText).text = dropdownMenu.options[dropdownMenu.value].text;
        }

        public void UpdateAIModeMenu(PlayerNo playerNo, AIMode currentAIMode)
        {
            targetPlayerNo = playerNo;
            FontManager.CheckDefaultFont(dropdownMenu.captionText).text = currentAIMode.ToString();
            // The enum's integer value is used directly as the dropdown index.
            dropdownMenu.value = (int)currentAIMode;
        }

        public void OnChangeButtonClicked()
        {
            // Works because each option's text is the enum name written by InitDropDownMenu.
            AIMode selectedAIMode = EnumEx.Parse<AIMode>(
                dropdownMenu.options[dropdownMenu.value].text);

            var sceneMainModule = GameSystem.FindModule<DuelScene.DuelSceneMainModule>();
            GameSystem.FindModule<DuelModule>()
                .AddDuelAction(new SetAIScript(sceneMainModule.MyPlayerNo, targetPlayerNo, selectedAIMode));

            new DebugMenuMessage().Dispatch("CloseMenu");
        }
    }
}
