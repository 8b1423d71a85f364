/*
 * Two shots that show and hide the waiting-for-opponent indicator; each posts a single message at
 * its start and adds no time.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene {
    class ShowWaitOpponentShot : PresentationShotBase
    {
        public ShowWaitOpponentShot()
        {
            var msg = new ShowWaitOpponentMessageModule.ShowOpponentWaitMessage();
            messages.Add(duration, msg);
        }
    }

    class DisableWaitOpponentShot : PresentationShotBase
    {
        public DisableWaitOpponentShot()
        {
            var msg = new ShowWaitOpponentMessageModule.DisableOpponentWaitMessage();
            messages.Add(duration, msg);
        }
    }
}
