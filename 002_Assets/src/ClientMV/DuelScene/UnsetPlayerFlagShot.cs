/*
 * Queues a single message, at the shot's start, asking for one flag of one player to be cleared;
 * the shot adds no time of its own.
 */
using ClientMV.DuelScene;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 특정 플레이어의 플래그를 끕니다.
    /// </summary>
    public class UnsetPlayerFlagMessage : PresentationMessageBase
    {
        public PlayerNo PlayerNo;
        public PlayerFlag PlayerFlag;
    }
    class UnsetPlayerFlagShot : PresentationShotBase
    {
        public UnsetPlayerFlagShot(PlayerNo playerNo, PlayerFlag playerFlag)
        {
            messages.Add(duration,
                new UnsetPlayerFlagMessage
                {
                    PlayerNo = playerNo,
                    PlayerFlag = playerFlag,
                }
            );
        }
    }
}
