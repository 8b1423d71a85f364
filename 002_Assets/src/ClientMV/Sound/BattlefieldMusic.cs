/*
 * Background music states for the battlefield, with Normal as the default.
 */
namespace ClientMV.Sound
{
    public enum BattlefieldMusic
    {
        Normal,
        UserDanger,
        OppDanger,
        UserWinning,
        UserLosing,
    }
}
