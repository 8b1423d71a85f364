/*
 * Execution with no data and an empty Execute, so running it changes nothing in the duel model.
 */
namespace EvtaRel.Duel.Execution
{
    internal class PlayBlitzEntrancePresentation : ExecutionBase
    {
        public PlayBlitzEntrancePresentation()
        {

        }

        public override void Execute(Duel duel)
        {
        }
    } // class
} // namespace
