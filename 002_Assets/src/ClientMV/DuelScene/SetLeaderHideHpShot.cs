/*
 * Adds one message that hides or shows a player's HP. active is passed to the message as given.
 */
using EvtaRel;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// プレイヤーのHPを一時的に見えなくする
	/// リーダースキルを魅せる演出中に付けて剥がす
	/// </summary>
    public class SetLeaderHideHpShot : PresentationShotBase {
        public SetLeaderHideHpShot(PlayerNo playerNo, bool active) {
	        messages.Add(duration, new SetLeaderHideHpMessage {
		        Player = playerNo,
		        Active = active
	        });
        }
    }
}
