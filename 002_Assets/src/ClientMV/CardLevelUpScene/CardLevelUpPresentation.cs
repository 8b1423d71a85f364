/*
 * Stores the card's before and after levels and the account experience values through Setup, then
 * starts the card level-up animation. It registers CardLevelUpPresentationModule first if it is
 * not present. When that module reports completion, it dispatches PresentationCompleted once.
 */
using Melvezo;
using UnityEngine;

namespace ClientMV.CardLevelUpScene
{
    /// <summary>
    /// 카드 레벨업 연출 (CardUpGrade_ver2 프리팹에 붙습니다). 카드의 공격력/체력이 오르는 연출은 CardLevelUpPresentationModule 이 하고,
    /// 그 연출이 끝나면 CardLevelUpPresentationHelper.PresentationCompleted 를 보냅니다.
    /// 계정 경험치(beforeUserLevel, beforeUserValue, rewardExp)는 받아 두기만 하고, 경험치 바는 로비의 ExpIndicator 가 보여줍니다.
    /// </summary>
    public class CardLevelUpPresentation : MonoBehaviour
    {
        private string cardName;
        private int beforeCardLevel;
        private int afterCardLevel;

        public int BeforeUserLevel { get; private set; }
        public int BeforeUserValue { get; private set; }
        public int RewardExp { get; private set; }

        /// <summary>
        /// Must be called before StartPresentation, because StartPresentation passes on the card
        /// fields set here.
        /// </summary>
        public void Setup(string cardName, int beforeCardLevel, int afterCardLevel, int beforeUserLevel, int beforeUserValue, int rewardExp)
        {
            this.cardName = cardName;
            this.beforeCardLevel = beforeCardLevel;
            this.afterCardLevel = afterCardLevel;
            BeforeUserLevel = beforeUserLevel;
            BeforeUserValue = beforeUserValue;
            RewardExp = rewardExp;
        }

        public void StartPresentation()
        {
            var presentationModule = GameSystem.FindModule<CardLevelUpPresentationModule>();
            if (presentationModule == null)
            {
                // Registers the module on demand and looks it up again, so the rest of the method
                // uses the registered instance.
                GameSystem.RegisterModule(new CardLevelUpPresentationModule());
                presentationModule = GameSystem.FindModule<CardLevelUpPresentationModule>();
            }

            // The callback clears itself before dispatching, so one run dispatches
            // PresentationCompleted only once. It also replaces any handler a previous
            // StartPresentation had set.
            presentationModule.OnLevelUpComplete = () =>
            {
                presentationModule.OnLevelUpComplete = null;
                new CardLevelUpPresentationHelper.PresentationCompleted().Dispatch();
            };
            presentationModule.StartPresentation(cardName, beforeCardLevel, afterCardLevel);
        }
    }
}
