using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// DuelSceneMainModule 의 인피니티 모드 쪽: 턴 스킵 버튼.
    /// </summary>
    public partial class DuelSceneMainModule
    {
        /// <summary>
        /// 인피니티 모드 듀얼이면 스킵 버튼을 누를 수 있게(show) 하거나 치운다.
        /// </summary>
        public void CheckAndShowInfinitySkipButton(bool show)
        {
            if (Duel == null || Duel.DuelType != EvtaRel.Duel.DuelType.Infinity)
            {
                return;
            }

            var skipButton = Object.FindObjectOfType<InfinitySkipButton>();
            if (skipButton != null)
            {
                skipButton.Interactable = show;
            }
        }
    }
}
