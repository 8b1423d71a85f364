/*
 * Plays a direct attack on a leader: a side cut-in, then after 0.55 s the attack shot, a camera
 * shake at the hit moment, and a 0.6 s tail.
 */
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

using Melvezo;


namespace ClientMV.DuelScene {
class DirectLeaderAttackShot : PresentationShotBase
{
    /// <summary>
    /// Shared by every instance and flipped on each construction, so consecutive direct attacks
    /// alternate sides. They start on the left, because a static bool starts false.
    /// </summary>
    public static bool IsRight;
    public DirectLeaderAttackShot (CombatPerSlotLeaderResult combatPerSlotLeaderResult, bool isMyAttack)
    {
        duration += 0f;

        this.messages.Add (
                this.duration,
                new AllOutAttackSideCutInMessage
                {
                    CardName = combatPerSlotLeaderResult.Attacker.CardName,
                    IsRightSide = IsRight,
                    IsMyLeaders = isMyAttack,
                });

        IsRight = !IsRight;

        duration += 0.55f;

        //2. 공격 개시
        var factory = Melvezo.GameSystem.FindModule<CombatShotFactory>();
        var combatShot = factory.CreateShot(combatPerSlotLeaderResult, false);

        this.Merge (combatShot, duration);
        duration += combatShot.GetHitTiming();

        //화면 흔들림
        TriggerMessage.PlayCameraShake (this.messages, duration, 0.3f, 0.3f, 60);

        duration += 0.6f;
    }
}

}
