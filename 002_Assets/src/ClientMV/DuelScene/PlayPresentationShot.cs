/*
 * Wraps a presentation shot in an execution object so it can be passed wherever an ExecutionBase
 * is accepted. The shot is fixed at construction.
 */
using EvtaRel.Duel.Execution;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class PlayPresentationShot : ExecutionBase
    {
        public PlayPresentationShot(IPresentationShot shot)
        {
            Shot = shot;
        }

        public IPresentationShot Shot { get; private set; }
    }
}
