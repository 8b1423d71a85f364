/*
 * Queues a single, field-less scoreboard refresh message at the shot's start without extending its
 * duration.
 */
using ClientMV.DuelScene;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
    public class UpdateScoreboardShot : PresentationShotBase
    {
        public UpdateScoreboardShot()
        {
            messages.Add(duration,
                new UpdateScoreboardMessage
                {
                }
            );
        }
    }
}
