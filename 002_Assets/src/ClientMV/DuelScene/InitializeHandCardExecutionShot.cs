/*
 * Fills the initial hand by appending one AddMyCardShot built from the given card list.
 */
using EvtaRel;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    class InitializeHandCardExecutionShot : ClientMV.Presentation.PresentationShotBase
    {
        public InitializeHandCardExecutionShot(List<EvtaRel.CardDesc> handCardList)
            : base()
        {
            Append<AddMyCardShot>(new AddMyCardShot(handCardList));
        }
    }
}
