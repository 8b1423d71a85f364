/*
 * Queues one ChangeLeaderMessage for the given player, passing the leader name, opponent flag and
 * description key straight through. It adds no duration, so the next shot starts at the same time.
 */
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV
{
    namespace DuelScene
    {
        /// <summary>
        /// リーダーを差し替える
        /// </summary>
        public class ChangeLeaderShot : PresentationShotBase
        {
            public ChangeLeaderShot(PlayerNo playerNo_, string leaderName_, bool isOpponent, string leaderDescKey)
            {
                messages.Add(duration, new ChangeLeaderMessage()
                {
                    PlayerNo = playerNo_,
                    LeaderName = leaderName_,
                    IsOpponent = isOpponent,
                    LeaderDescKey = leaderDescKey,
                });
            }
        }
    }
}
