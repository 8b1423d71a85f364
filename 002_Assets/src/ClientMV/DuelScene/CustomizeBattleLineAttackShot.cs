/*
 * Applies all-out attack presentation options directly to the option module while the shot is
 * being constructed, not when it plays, and adds no messages and no time. LockOption takes the
 * active flag before the four options are set.
 */
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

using Melvezo;


namespace ClientMV.DuelScene {
class CustomizeBattleLineAttackShot : PresentationShotBase
{
    public CustomizeBattleLineAttackShot(bool useLeaderPopup, bool useGroupPanel, bool useSideCutIn, bool useLastCutIn, bool active)
    {
        var option = GameSystem.FindModule<AllOutAttackOptionModule>();

        option.LockOption = active;

        option.SetOption(BattlelineAttackType.UseLeaderPopup, useLeaderPopup);
        option.SetOption(BattlelineAttackType.UseGroupPanel, useGroupPanel);
        option.SetOption(BattlelineAttackType.UseSideCutIn, useSideCutIn);
        option.SetOption(BattlelineAttackType.UseLastCharacterPanel, useLastCutIn);
    }
}
}
