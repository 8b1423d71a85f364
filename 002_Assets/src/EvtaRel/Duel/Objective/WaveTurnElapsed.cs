/*
 * Objective met once the wave turn reaches Required, which is one higher for the first wave.
 * Before duel turn 2 the current value is held at 1, and no progress text is ever shown.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Objective
{
    class WaveTurnElapsed : GreaterObjectiveBase
    {
        public WaveTurnElapsed(string progressFormat, int required, bool isFirstWave)
            : base(progressFormat, isFirstWave ? required + 1 : required)
        {
        }

        public override string GetProgress()
        {
            return string.Empty;
        }

        public override int CalcCurrentValue(Duel duel)
        {
            if (duel.Turn < 2)
            {
                return 1;
            }

            return duel.WaveTurn;
        }
    }
}
