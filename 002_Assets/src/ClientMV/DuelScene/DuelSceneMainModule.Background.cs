using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// DuelSceneMainModule 의 배경 쪽: 듀얼 씬에 놓인 전장 배경 (컷신의 캐릭터 박스, 딤 처리가 씁니다).
    /// </summary>
    public partial class DuelSceneMainModule
    {
        private BattlefieldBackground background;

        public BattlefieldBackground Background
        {
            get
            {
                if (background == null)
                    background = Object.FindObjectOfType<BattlefieldBackground>();
                return background;
            }
        }
    }
}
