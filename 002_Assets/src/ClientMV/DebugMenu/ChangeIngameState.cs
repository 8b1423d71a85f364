/*
 * Debug panel that shows the current duel's turn side, phase, turn, campaign step, both HPs and
 * resource turn, and lets them be overwritten. Awake finds the child controls by name and fills
 * both dropdowns with enum names. UpdateIngameStateMenu copies live values from the
 * DuelSceneMainModule's duel into the controls. OnChangeButtonClicked reads the controls back,
 * queues duel actions on the DuelModule and then dispatches a CloseMenu message. GoNextFloor
 * separately queues a defeat of the opponent and a step change.
 */
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.DuelScene;
using ClientMV.Localization;
using EvtaRel;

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
			// Dropdown_PlayerNo
			dropdown_PlayerNo = gameObject.FindChildByName<Dropdown>("Dropdown_PlayerNo");
			// Options are added in the enum's declaration order, so option index i holds the i-th
			// declared name.
			foreach (EvtaRel.PlayerNo name in System.Enum.GetValues(typeof(EvtaRel.PlayerNo)))
			{
				dropdown_PlayerNo.options.Add(new Dropdown.OptionData(name.ToString()));
			}
			dropdown_PlayerNo.value = 0;
			// The caption is written from the selected option's text, with FontManager applying
			// the default font first.
			FontManager.CheckDefaultFont(dropdown_PlayerNo.captionText).text = dropdown_PlayerNo.options[dropdown_PlayerNo.value].text;

			// Dropdown_Phase
			dropdown_Phase = gameObject.FindChildByName<Dropdown>("Dropdown_Phase");
			foreach (EvtaRel.Phase name in System.Enum.GetValues(typeof(EvtaRel.Phase)))
			{
				dropdown_Phase.options.Add(new Dropdown.OptionData(name.ToString()));
			}
			dropdown_Phase.value = 0;
			FontManager.CheckDefaultFont(dropdown_Phase.captionText).text = dropdown_Phase.options[dropdown_Phase.value].text;

			// InputField_Turn
			inputField_Turn = gameObject.FindChildByName<InputField>("InputField_Turn");
			// InputField_Step
			inputField_Step = gameObject.FindChildByName<InputField>("InputField_Step");
			// InputField_OpponentHP , INputField_MyHP
			inputField_OpponentHp = gameObject.FindChildByName<InputField>("InputField_OpponentHp");
			inputField_MyHp = gameObject.FindChildByName<InputField>("InputField_MyHp");
			// InputField_ResourceTurn
			inputField_ResourceTurn = gameObject.FindChildByName<InputField>("InputField_ResourceTurn");
		}

        public void UpdateIngameStateMenu()
        {
			// Porcess Dropdown_PlayerNo
			var duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;
			FontManager.CheckDefaultFont(dropdown_PlayerNo.captionText).text = duel.MyPlayerNo.ToString();
			// The enum is cast straight to an option index, which lines up with the list built in
			// InitMenu only when the enum values run 0, 1, 2… in declaration order.
			dropdown_PlayerNo.value = (int)duel.MyPlayerNo;

			// Process Dropdown_Phase
			FontManager.CheckDefaultFont(dropdown_Phase.captionText).text = duel.Phase.ToString();
			dropdown_Phase.value = (int)duel.Phase;

			inputField_Turn.text = duel.Turn.ToString();
			// The step field shows CampaignStep, and OnChangeButtonClicked and GoNextFloor read it
			// back as the campaign floor.
			inputField_Step.text = duel.CampaignStep.ToString();
			inputField_OpponentHp.text = duel.OpponentPlayer.HP.ToString();
			inputField_MyHp.text = duel.UserPlayer.HP.ToString();
			inputField_ResourceTurn.text = duel.ResourceTurn.ToString();
		}


		// 버튼을 누르면 메세지 펌프에게 변경사항 요청하도록 함
		public void OnChangeButtonClicked()
		{
			// The enum is recovered by parsing the selected option's text, which is the name
			// InitMenu stored.
			var playerNo = EnumEx.Parse<EvtaRel.PlayerNo>(dropdown_PlayerNo.options[dropdown_PlayerNo.value].text);

			var phase = EnumEx.Parse<EvtaRel.Phase>(dropdown_Phase.options[dropdown_Phase.value].text);
			// int.Parse throws on an empty or non-numeric field. Every field is parsed before any
			// action is queued, so such input leaves the duel untouched.
			int turn = int.Parse(inputField_Turn.text);
			int floor = int.Parse(inputField_Step.text);
			int oppHp = int.Parse(inputField_OpponentHp.text);
			int myHp = int.Parse(inputField_MyHp.text);
			int resourceTurn = int.Parse(inputField_ResourceTurn.text);

			var debugManager = GameSystem.FindModule<DuelSceneMainModule>();

			var duelMoudule = GameSystem.FindModule<DuelModule>();

			// Actions are queued in this order: turn side, phase, turn number, resource turn,
			// optional campaign step, then both leader HPs. The first four are wrapped as
			// execution scripts for the chosen player.
			duelMoudule.AddDuelAction(new EvtaRel.Duel.Action.AddExecutionScript(playerNo, new EvtaRel.Duel.Execution.SetTurnSide(playerNo)));
			duelMoudule.AddDuelAction(new EvtaRel.Duel.Action.AddExecutionScript(playerNo, new EvtaRel.Duel.Execution.SetPhase(playerNo, phase, 0)));
			duelMoudule.AddDuelAction(new EvtaRel.Duel.Action.AddExecutionScript(playerNo, new EvtaRel.Duel.Execution.SetTurn(turn)));
			duelMoudule.AddDuelAction(new EvtaRel.Duel.Action.AddExecutionScript(playerNo, new EvtaRel.Duel.Execution.SetResourceTurn(resourceTurn)));
			// A step of 0 leaves the campaign step unchanged, while entering 3 queues a step
			// change to floor 3.
			if (floor != 0)
			{
				duelMoudule.AddDuelAction(new EvtaRel.Duel.Action.DuelActionSetCampaignStep(playerNo, floor));
			}
			// HP targets come from the duel's MyPlayerNo rather than the dropdown, with the
			// opponent as its opposite, so the two HP fields keep their meaning whatever turn side
			// was picked.
			duelMoudule.AddDuelAction(new EvtaRel.Duel.Action.SetLeaderHpScript(debugManager.Duel.MyPlayerNo.GetOppositePlayerNo(), oppHp));
			duelMoudule.AddDuelAction(new EvtaRel.Duel.Action.SetLeaderHpScript(debugManager.Duel.MyPlayerNo, myHp));

            var debugMenuCloseMessage = new DebugMenuMessage();
            // The menu is closed by dispatching a message once all actions are queued.
            debugMenuCloseMessage.Dispatch("CloseMenu");
		}

		public void GoNextFloor()
		{
			// 다음층으로 가려면 상대HP를 0으로 만들고 slot를 -1해준다. 원래 처리는 서버에. 그리고 클라는 2층부터 해야함
			var floor = int.Parse(inputField_Step.text);
			if (floor < 2)
			{
				UnityEngine.Debug.Log("올라가려면 2층 이상으로 이동해야 합니다.");
			}
			var duel = GameSystem.FindModule<DuelSceneMainModule>();
            var duelMoudule = GameSystem.FindModule<DuelModule>();
			// The opponent's HP is zeroed first, then the step is set one lower than the field
			// shows; for example, a field of 5 queues step 4.
			duelMoudule.AddDuelAction(new EvtaRel.Duel.Action.SetPlayerHpZeroDebug(duel.OpponentPlayerNo));
			duelMoudule.AddDuelAction(new EvtaRel.Duel.Action.DuelActionSetCampaignStep(duel.MyPlayerNo, floor - 1));
		}
	}
}
