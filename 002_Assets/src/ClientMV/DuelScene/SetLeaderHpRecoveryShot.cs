/*
 * Adds one recovery message with the player's new HP and the amount, passed as Damage, at the
 * current duration.
 */
using EvtaRel;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// プレイヤーのHPをセットする
    /// </summary>
    public class SetLeaderHpRecoveryShot : PresentationShotBase {
        public SetLeaderHpRecoveryShot(PlayerNo playerNo, int hp, int damage) {
            messages.Add(duration, new SetLeaderHpRecoveryMessage {
                Player = playerNo,
                Hp = hp,
                Damage = damage
            });
        }
    }
}
