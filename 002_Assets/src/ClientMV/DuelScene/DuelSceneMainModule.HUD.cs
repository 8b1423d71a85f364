/*
 * Finds each player's board by searching a UI layer path for a BattlefieldBoard, including
 * inactive children. My board sits under the front layer and the opponent's under the back layer.
 * Both properties search again on every access and return null when the layer is not found.
 */
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// DuelSceneMainModule 의 HUD 쪽: 나의 보드(앞 UI 레이어)와 상대의 보드(뒤 UI 레이어).
    /// </summary>
    public partial class DuelSceneMainModule
    {
        private const string FrontUILayerPath = "Root/Front UI Layer";
        private const string BackUILayerPath = "Root/Back UI Layer";

        public ClientMV.UI.BattlefieldBoard MyPlayerHUD
        {
            get { return FindBoard(FrontUILayerPath); }
        }

        public ClientMV.UI.BattlefieldBoard OpponentPlayerHUD
        {
            get { return FindBoard(BackUILayerPath); }
        }

        private static ClientMV.UI.BattlefieldBoard FindBoard(string layerPath)
        {
            var layer = GameObjectEx.SearchByPath(layerPath);
            return layer == null ? null : layer.GetComponentInChildren<ClientMV.UI.BattlefieldBoard>(true);
        }
    }
}
