/*
 * A debug panel for rewriting the duel's turn state: turn side, phase, turn number, resource turn,
 * campaign step, and both leaders' HP. InitMenu fills the player and phase dropdowns with every
 * enum value. UpdateIngameStateMenu loads the current values from the duel. OnChangeButtonClicked
 * parses every field and queues the matching execution scripts and HP actions, then closes the
 * menu. GoNextFloor sets the opponent's HP to zero and sets the campaign step to one less than the
 * step typed in the field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using EvtaRel;
using Melvezo;
using ClientMV.DuelScene;
using EvtaRel.Duel.Action;
using ClientMV.Localization;
using EvtaRel.Duel.Execution;


namespace ClientMV.DebugMenu
{
    public class ChangeIngameState : MonoBehaviour
    {
        private Dropdown dropdown_PlayerNo;
        private Dropdown dropdown_Phase;
        private InputField inputField_Turn;
        private InputField inputField_Step;
        private InputField inputField_OpponentHp;
        private InputField inputField_MyHp;
        private InputField inputField_ResourceTurn;

        private void Awake()
        {
            InitMenu();
        }

        private void InitMenu()
        {
            //여기서 바뀌는 playerNo 값은 currentPlayerNo를 의미한다. 나와 상대방 플레이어의 playerNo는 바뀌지 않는다.
            dropdown_PlayerNo = this.gameObject.FindChildByName<Dropdown>("Dropdown_PlayerNo");
            var valuesPlayerNo = System.Enum.GetValues(typeof(PlayerNo));
            foreach (var value in valuesPlayerNo)
            {
                dropdown_PlayerNo.options.Add(new Dropdown.OptionData(value.ToString()));
            }
            dropdown_PlayerNo.value = 0;
            // Setting value to 0 does not update the caption text, so the caption is copied from
            // the first option by hand.
            FontManager.CheckDefaultFont(dropdown_PlayerNo.captionText).text = dropdown_PlayerNo.options[dropdown_PlayerNo.value].text;

            dropdown_Phase = this.gameObject.FindChildByName<Dropdown>("Dropdown_Phase");
            var valuesPhase = System.Enum.GetValues(typeof(EvtaRel.Phase));
            foreach (var value in valuesPhase)
            {
                dropdown_Phase.options.Add(new Dropdown.OptionData(value.ToString()));
            }
            dropdown_Phase.value = 0;
            FontManager.CheckDefaultFont(dropdown_Phase.captionText).text = dropdown_Phase.options[dropdown_Phase.value].text;

            inputField_Turn = this.gameObject.FindChildByName<InputField>("InputField_Turn");
            inputField_Step = this.gameObject.FindChildByName<InputField>("InputField_Step");
            inputField_OpponentHp = this.gameObject.FindChildByName<InputField>("InputField_OpponentHp");
            inputField_MyHp = this.gameObject.FindChildByName<InputField>("InputField_MyHp");
            inputField_ResourceTurn = this.gameObject.FindChildByName<InputField>("InputField_ResourceTurn");
        }

        public void UpdateIngameStateMenu()
        {
            var duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;
            FontManager.CheckDefaultFont(dropdown_PlayerNo.captionText).text = duel.MyPlayerNo.ToString();
            // The option index matches the enum's integer value only while PlayerNo values run
            // from 0 upward in declaration order.
            dropdown_PlayerNo.value = (int)duel.MyPlayerNo;
            FontManager.CheckDefaultFont(dropdown_Phase.captionText).text = duel.Phase.ToString();
            dropdown_Phase.value = (int)duel.Phase;
            inputField_Turn.text = duel.Turn.ToString();
            inputField_Step.text = duel.CampaignStep.ToString();
            inputField_OpponentHp.text = duel.OpponentPlayer.HP.ToString();
            inputField_MyHp.text = duel.UserPlayer.HP.ToString();
            inputField_ResourceTurn.text = duel.ResourceTurn.ToString();
        }

        /// <summary>
        /// 해당 버튼이 눌렸을 때, 변환된 값을 기준으로 스크립트를 넣어준다.
        /// </summary>
        public void OnChangeButtonClicked()
        {
            // The player and phase are recovered from the selected option's text.
            var playerNo = EnumEx.Parse<PlayerNo>(dropdown_PlayerNo.options[dropdown_PlayerNo.value].text, false);
            var phase = EnumEx.Parse<EvtaRel.Phase>(dropdown_Phase.options[dropdown_Phase.value].text, false);
            // All five numbers are parsed before anything is queued. One bad field throws and
            // leaves the duel untouched.
            var turn = int.Parse(inputField_Turn.text);
            var step = int.Parse(inputField_Step.text);
            var opponentHp = int.Parse(inputField_OpponentHp.text);
            var userHp = int.Parse(inputField_MyHp.text);
            var resourceTurn = int.Parse(inputField_ResourceTurn.text);

            var mainModule = GameSystem.FindModule<DuelSceneMainModule>();
            var duelModule = GameSystem.FindModule<DuelModule>();

            // Each change is wrapped in an AddExecutionScript for the selected player and queued
            // in this order: turn side, phase, turn, resource turn.
            duelModule.AddDuelAction(new AddExecutionScript(playerNo, new SetTurnSide(playerNo)));
            duelModule.AddDuelAction(new AddExecutionScript(playerNo, new SetPhase(playerNo, phase, 0f)));
            duelModule.AddDuelAction(new AddExecutionScript(playerNo, new SetTurn(turn)));
            duelModule.AddDuelAction(new AddExecutionScript(playerNo, new SetResourceTurn(resourceTurn)));
            // A step of 0 leaves the campaign step alone. A step of 3 queues
            // DuelActionSetCampaignStep(playerNo, 3, null).
            if (step != 0) duelModule.AddDuelAction(new DuelActionSetCampaignStep(playerNo, step, null));

            // The HP targets follow MyPlayerNo, not the player chosen in the dropdown.
            duelModule.AddDuelAction(new SetLeaderHpScript(mainModule.Duel.MyPlayerNo.GetOppositePlayerNo(), opponentHp, 9999));
            duelModule.AddDuelAction(new SetLeaderHpScript(mainModule.Duel.MyPlayerNo, userHp, 9999));

            new DebugMenuMessage().Dispatch("CloseMenu");
        }

        /// <summary>
        /// 다음 층으로 가는 함수.
        /// </summary>
        public void GoNextFloor()
        {
            // The step comes from the input field, which UpdateIngameStateMenu fills with the
            // duel's CampaignStep.
            var step = int.Parse(inputField_Step.text);
            // A step below 2 only logs a message. The method carries on, so a step of 1 still
            // queues campaign step 0.
            if(step<2)
            {
                Debug.Log("올라가려면 2층 이상으로 이동해야 합니다.");
            }

            var mainModule = GameSystem.FindModule<DuelSceneMainModule>();
            var duelModule = GameSystem.FindModule<DuelModule>();

            // The opponent's HP is set to zero first, then the step is set to one less than the
            // typed value: a step of 5 queues step 4. Unlike the other buttons, this method does
            // not close the menu.
            duelModule.AddDuelAction(new SetPlayerHpZeroDebug(mainModule.OpponentPlayerNo));
            duelModule.AddDuelAction(new DuelActionSetCampaignStep(mainModule.MyPlayerNo, step-1, null));
        }
    }
}
