/*
 * Queues a synergy message at the current time and, unless presentation is skipped, adds 1.6 to
 * the duration so later shots wait for it.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
    public class SetSynergyShot : PresentationShotBase
    {
        public SetSynergyShot(int cardId, int synergyCount, PlayerNo playerNo, string collectionTeam, bool isIncrease, bool skipPresentation)
        {
            // IsOn needs a count of at least 2, so a count of 1 sends it as off.
            messages.Add(duration, new SetSynergyMessage() { CardID = cardId, IsOn = (synergyCount > 1), PlayerNo = playerNo, CollectionTeam = collectionTeam, IsIncrease = isIncrease, SkipPresentation = skipPresentation});
            if(!skipPresentation)
            {
                duration += 1.6f;
            }
        }
    }
}
