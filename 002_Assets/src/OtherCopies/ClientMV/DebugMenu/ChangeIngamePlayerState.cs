/*
 * Debug panel for the leaders' HP and the damage and resource cost flags. InitMenu finds the input
 * fields and toggles by child name. UpdateChangeIngamePlayerStateMenu fills them from the current
 * duel. OnChangeButtonClicked parses both HP fields, queues five duel actions with the shown
 * values whether or not they changed, refreshes the local hand module and closes the menu.
 */
using ClientMV.DebugMenu;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using ClientMV.DuelScene;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DebugMenu
{
    public partial class ChangeIngamePlayerState : MonoBehaviour
    {
        private void Awake()
        {
            InitMenu();
        }

        private void InitMenu()
        {
            inputField_OpponentHp = gameObject.FindChildByName<InputField>("InputField_OpponentHp");
            inputField_MyHp = gameObject.FindChildByName<InputField>("InputField_MyHp");

            toggleIgnoreDamageOpponent = gameObject.FindChildByName<Toggle>("Toggle_IgnoreDamage_Opponent");
            toggleIgnoreDamageMy = gameObject.FindChildByName<Toggle>("Toggle_IgnoreDamage_My");
            
            // Only the local player has a toggle for ignoring resource cost.
            toggleIgnoreConsumeResourceMy = gameObject.FindChildByName<Toggle>("Toggle_IgnoreConsumeResource_My");
        }

        public void UpdateChangeIngamePlayerStateMenu()
        {
            Duel duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;

            inputField_OpponentHp.text = duel.OpponentPlayer.HP.ToString();
            inputField_MyHp.text = duel.UserPlayer.HP.ToString();

            toggleIgnoreDamageOpponent.isOn = duel.OpponentPlayer.IgnoreDamage;
            toggleIgnoreDamageMy.isOn = duel.UserPlayer.IgnoreDamage;
            
            toggleIgnoreConsumeResourceMy.isOn = duel.UserPlayer.IgnoreConsumeResource;
        }

        public void OnChangeButtonClicked()
        {
            // int.Parse throws on empty or non-numeric text, and then nothing is queued and the
            // menu stays open.
            int myHp = int.Parse(inputField_MyHp.text);
            int oppponentHp = int.Parse(inputField_OpponentHp.text);

            var sceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();

            DuelModule duelModule = GameSystem.FindModule<DuelModule>();

            // The opponent is found as the opposite of the local player's number.
            duelModule.AddDuelAction(
                new SetLeaderHpScript(sceneMainModule.Duel.MyPlayerNo.GetOppositePlayerNo(), oppponentHp, 0));
            duelModule.AddDuelAction(new SetLeaderHpScript(sceneMainModule.Duel.MyPlayerNo, myHp, 0));

            duelModule.AddDuelAction(
                new SetLeaderIgnoreDamageScript(
                    sceneMainModule.Duel.MyPlayerNo.GetOppositePlayerNo(), toggleIgnoreDamageOpponent.isOn)
            );
            duelModule.AddDuelAction(
                new SetLeaderIgnoreDamageScript(
                    sceneMainModule.Duel.MyPlayerNo, toggleIgnoreDamageMy.isOn)
            );
            duelModule.AddDuelAction(
                new SetLeaderIgnoreConsumeResourceScript(
                    sceneMainModule.Duel.MyPlayerNo, toggleIgnoreConsumeResourceMy.isOn)
            );

            // The hand's disabled and synergy display is refreshed right after the actions are
            // queued.
            var myHandModule = GameSystem.FindModule<MyPlayerHandModule>();
            myHandModule.UpdateDisable();
            myHandModule.UpdateSynergy();

            new DebugMenuMessage().Dispatch("CloseMenu");
        }
    }
}
