/*
 * Adds one max HP message that sets only the player and the max HP, unlike the leader ability
 * version.
 */
using EvtaRel;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// HPバーをHPにあわせる
	/// </summary>
    public class SetLeaderMaxHpbyTriggerShot : PresentationShotBase {
        public SetLeaderMaxHpbyTriggerShot(PlayerNo playerNo, int hp) {
            messages.Add(duration, new SetLeaderMaxHpMessage {
                Player = playerNo,
                MaxHp = hp
            });
        }
    }
}
