/*
 * Speech bubble behaviour whose Update does nothing, leaving the bubble as it is.
 */
namespace ClientMV.DuelScene
{
    public class AllOutAttackNullSpeechBubbleBehaviour : IAllOutAttackSpeechBubbleBehaviour
    {
        public void Update(AllOutAttackSpeechBubble speechBubble)
        {
        }
    }
}
