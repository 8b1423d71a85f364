/*
 * Routes show and hide requests to one player's board. GetHUD picks either the opponent's board or
 * mine, and each public method calls the matching board method. ShowHUD chooses an instant or
 * simple show and can add the effect, while HideHUD always does a simple hide. Callers need the
 * chosen board to exist, because the lookup can return null.
 */
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// DuelSceneMainModule 의 HUD 보이기/숨기기 (컷신 BattlefieldDialogue, PVE 시작, 인피니티 전환이 부른다):
    /// isOpponent 이면 상대 보드(OpponentPlayerHUD), 아니면 내 보드(MyPlayerHUD)에 건넨다.
    /// </summary>
    public partial class DuelSceneMainModule
    {
        /// <summary>
        /// 턴 종료 버튼 (앞쪽 UI 레이어에 있다)
        /// </summary>
        public EndTurnButton EndTurnButton
        {
            get
            {
                // Searched on every access, including inactive children, so a disabled button is
                // still found; the result is null when the front layer is missing.
                var layer = GameObjectEx.SearchByPath(FrontUILayerPath);
                return layer == null ? null : layer.GetComponentInChildren<EndTurnButton>(true);
            }
        }

        private ClientMV.UI.BattlefieldBoard GetHUD(bool isOpponent)
        {
            return isOpponent ? OpponentPlayerHUD : MyPlayerHUD;
        }

        public void ShowHUD(bool isOpponent, bool isEffect, bool isDirect)
        {
            var board = GetHUD(isOpponent);
            // isDirect picks DirectShow over SimpleShow, and isEffect adds ShowEffect after either
            // one. So ShowHUD(true, true, false) simple-shows the opponent's board and then plays
            // its effect.
            if (isDirect)
                board.DirectShow();
            else
                board.SimpleShow();
            if (isEffect)
                board.ShowEffect();
        }

        public void HideHUD(bool isOpponent, bool isEffect)
        {
            var board = GetHUD(isOpponent);
            board.SimpleHide();
            if (isEffect)
                board.HideEffect();
        }

        public void HideDirectHUD(bool isOpponent)
        {
            GetHUD(isOpponent).DirectHide();
        }

        public void ShowLifeGauge(bool isOpponent)
        {
            GetHUD(isOpponent).ShowLifeGauge();
        }

        public void HideLifeGauge(bool isOpponent)
        {
            GetHUD(isOpponent).HideLifeGauge();
        }

        public void ShowResourceHud(bool isOpponent)
        {
            GetHUD(isOpponent).ShowResourceHud();
        }

        public void HideResourceHud(bool isOpponent, bool direct)
        {
            GetHUD(isOpponent).HideResourceHud(direct);
        }
    }
}
