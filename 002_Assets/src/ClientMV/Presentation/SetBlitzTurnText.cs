/*
 * Presentation message that carries one turn number in Turn.
 */
namespace ClientMV.Presentation
{
    public class SetBlitzTurnText : PresentationMessageBase
    {
        public int Turn;
    }
}
