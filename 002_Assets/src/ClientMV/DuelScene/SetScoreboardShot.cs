/*
 * Queues one message that shows or hides the scoreboard, passing the score key and text key
 * through unchanged.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public class SetScoreboardShot : PresentationShotBase
    {
        public SetScoreboardShot(string scoreKey, string textKey, bool isShow)
        {
            messages.Add(duration, new SetScoreboardMessage() { ScoreKey = scoreKey, TextKey = textKey, IsShow = isShow });
        }
    }
}
