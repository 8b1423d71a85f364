/*
 * Maps a config string to an AIMode without regard to case, so "Campaign" and "CAMPAIGN" both give
 * AIMode.Campaign.
 */
using EvtaRel.Duel.AI;
using Melvezo;

namespace ClientMV.DuelScene
{
    public static class AIModeExtMethod
    {
        public static AIMode ConvertConfigModeString(this string aiMode)
        {
            // Null and empty strings fall back to Default, as does any unrecognised name in the
            // switch below.
            if(aiMode.IsNullOrEmpty())
                return AIMode.Default;

            // Lower-casing first lets each case label be written once, in lower case.
            aiMode = aiMode.ToLower();
            switch(aiMode)
            {
                case "campaign":
                    return AIMode.Campaign;
                case "comics":
                    return AIMode.Comics;
                case "arena":
                    return AIMode.Arena;
                case "challenge":
                    return AIMode.Challenge;
                case "specialops":
                    return AIMode.SpecialOps;
                case "aipractice":
                    return AIMode.AIPractice;
                case "turnskip":
                    return AIMode.TurnSkip;
                case "disable":
                    return AIMode.Disable;
                case "onlymove":
                    return AIMode.OnlyMove;
                default:
                    return AIMode.Default;
            }
        }
    }
}
