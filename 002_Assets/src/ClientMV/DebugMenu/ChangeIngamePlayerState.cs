/*
 * A debug panel for both players' HP and IgnoreDamage flags and the user's IgnoreConsumeResource
 * flag. On Awake, InitMenu locates the controls by child name. UpdateChangeIngamePlayerStateMenu
 * copies the duel's current values into them. OnChangeButtonClicked reads them back and queues all
 * five actions, whether or not a value changed. It then refreshes the hand module and closes the
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;
using EvtaRel;
using Melvezo;
using ClientMV.DuelScene;
using EvtaRel.Duel.Action;
using ClientMV.Localization;


namespace ClientMV.DebugMenu
{
    public class ChangeIngamePlayerState : MonoBehaviour
    {
        private InputField inputField_OpponentHp;
        private InputField inputField_MyHp;

        private Toggle toggleIgnoreDamageOpponent;
        private Toggle toggleIgnoreDamageMy;

        private Toggle toggleIgnoreConsumeResourceMy;

        private void Awake()
        {
            InitMenu();
        }

        private void InitMenu()
        {
            // Controls are found by exact child name, so renaming a child in the prefab breaks the
            // lookup.
            inputField_OpponentHp = this.gameObject.FindChildByName<InputField>("InputField_OpponentHp");
            inputField_MyHp = this.gameObject.FindChildByName<InputField>("InputField_MyHp");

            toggleIgnoreDamageOpponent = this.gameObject.FindChildByName<Toggle>("Toggle_IgnoreDamage_Opponent");
            toggleIgnoreDamageMy = this.gameObject.FindChildByName<Toggle>("Toggle_IgnoreDamage_My");

            toggleIgnoreConsumeResourceMy = this.gameObject.FindChildByName<Toggle>("Toggle_IgnoreConsumeResource_My");
        }

        public void UpdateChangeIngamePlayerStateMenu()
        {
            var duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;
            inputField_OpponentHp.text = duel.OpponentPlayer.HP.ToString();
            inputField_MyHp.text = duel.UserPlayer.HP.ToString();

            toggleIgnoreDamageOpponent.isOn = duel.OpponentPlayer.IgnoreDamage;
            toggleIgnoreDamageMy.isOn = duel.UserPlayer.IgnoreDamage;

            toggleIgnoreConsumeResourceMy.isOn = duel.UserPlayer.IgnoreConsumeResource;
        }

        /// <summary>
        /// 해당 버튼이 눌렸을 때, 변환된 값을 기준으로 스크립트를 넣어준다.
        /// </summary>
        public void OnChangeButtonClicked()
        {
            // Both fields are parsed before any action is queued. Empty or non-numeric text makes
            // int.Parse throw, and nothing is sent.
            var myHp = int.Parse(inputField_MyHp.text);
            var opponentHp = int.Parse(inputField_OpponentHp.text);

            var mainModule = GameSystem.FindModule<DuelSceneMainModule>();
            var duelModule = GameSystem.FindModule<DuelModule>();

            // The opponent is taken as the opposite of MyPlayerNo.
            duelModule.AddDuelAction(new SetLeaderHpScript(mainModule.Duel.MyPlayerNo.GetOppositePlayerNo(), opponentHp, 0));
            duelModule.AddDuelAction(new SetLeaderHpScript(mainModule.Duel.MyPlayerNo, myHp, 0));

            duelModule.AddDuelAction(new SetLeaderIgnoreDamageScript(mainModule.Duel.MyPlayerNo.GetOppositePlayerNo(), toggleIgnoreDamageOpponent.isOn));
            duelModule.AddDuelAction(new SetLeaderIgnoreDamageScript(mainModule.Duel.MyPlayerNo, toggleIgnoreDamageMy.isOn));

            // Only the user's resource flag is editable. The opponent has no matching toggle.
            duelModule.AddDuelAction(new SetLeaderIgnoreConsumeResourceScript(mainModule.Duel.MyPlayerNo, toggleIgnoreConsumeResourceMy.isOn));

            var module = GameSystem.FindModule<MyPlayerHandModule>();
            // Refreshes the disabled state and the synergy display of the local player's hand
            // after the actions are queued.
            module.UpdateDisable();
            module.UpdateSynergy();

            new DebugMenuMessage().Dispatch("CloseMenu");
        }
    }
}
