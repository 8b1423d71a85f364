using ClientMV.UI;
using System.Collections.Generic;
using ClientMV.UI.Modal;

namespace ClientMV.Presentation
{
    public static class RewardPresentationHelper
    {
        /// <summary>
        /// 보상 UI 재생
        /// 대표보상 -> 상자 보상 -> 마무리 처리
        /// </summary>
        /// <param name="datas">보상/대표보상 데이터</param>
        /// <param name="onComplete">출력 후 처리할 일</param>
        public static void Play(List<MailRewardData> datas, System.Action onComplete)
        {
            bool hasItem = false;
            // Only the first reward whose ProductType is "Leader" is shown as the leader. Find
            // returns null when there is none.
            MailRewardData leaderData = datas.Find((reward) => reward.ProductType == "Leader");
            RandomBoxWithinPopupMessage rewardBoxMessage = new RandomBoxWithinPopupMessage(datas);

            // 대표보상 우선 처리
            if (leaderData != null)
            {
                ShowLeaderGet leaderGet = new ShowLeaderGet();
                leaderGet.LeaderName = leaderData.ProductName;
                // The box popup runs after the leader display. When it does not open, onComplete
                // is invoked here instead, so completion still happens.
                leaderGet.OnComplete = () =>
                {
                    if (!rewardBoxMessage.TryToOpenRandomBoxAndPopup(onComplete))
                        onComplete?.Invoke();
                };
                leaderGet.Dispatch();
                hasItem = true;
                // Return skips the box step below, which has already been chained into the leader
                // callback.
                return;
            }

            // 오픈패치 이벤트, 상자보상
            if (rewardBoxMessage.TryToOpenRandomBoxAndPopup(onComplete))
                hasItem = true;

            // 보상 대상이 하나도 없는 경우 그냥 스킵해버리기
            if (!hasItem)
            {
                onComplete?.Invoke();
            }
        }
    }
}
