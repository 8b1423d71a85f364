/*
 * Adds one HP message with the new HP and the damage. SetLeaderHpByChallengePenaltyShot builds on
 * this constructor.
 */
using EvtaRel;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// プレイヤーのHPをセットする
    /// </summary>
    public class SetLeaderHpShot : PresentationShotBase {
        public SetLeaderHpShot(PlayerNo playerNo, int hp, int damage) {
            messages.Add(duration, new SetLeaderHpMessage {
                Player = playerNo,
                Hp = hp,
                Damage = damage
            });
        }
    }
}
