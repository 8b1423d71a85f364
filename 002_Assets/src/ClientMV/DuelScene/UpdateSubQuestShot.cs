/*
 * Queues a single sub-quest progress message that forwards the objective texts and their cleared
 * flags unchanged at the shot's current duration.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class UpdateSubQuestShot : PresentationShotBase
    {
        public UpdateSubQuestShot(string[] objectives_, bool[] isClreared_)
        {
            messages.Add(duration, new SetSubQuestProgressMessage
            {
                Objectives = objectives_,
                IsCleared = isClreared_,
            });               
        }              
    }
}
