using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// DuelSceneMainModule 의 HUD 쪽: 나의 보드(앞 UI 레이어)와 상대의 보드(뒤 UI 레이어).
    /// </summary>
    public partial class DuelSceneMainModule
    {
        [SceneObject("Root/Front UI Layer")]
        private Transform frontUILayer = null;
        [SceneObject("Root/Back UI Layer")]
        private Transform backUILayer = null;

        public ClientMV.UI.BattlefieldBoard MyPlayerHUD
        {
            get { return frontUILayer == null ? null : frontUILayer.GetComponentInChildren<ClientMV.UI.BattlefieldBoard>(true); }
        }

        public ClientMV.UI.BattlefieldBoard OpponentPlayerHUD
        {
            get { return backUILayer == null ? null : backUILayer.GetComponentInChildren<ClientMV.UI.BattlefieldBoard>(true); }
        }
    }
}
