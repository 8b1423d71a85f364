/*
 * Map cell whose processing only opens the deck revision popup, with IsDuelReward left false.
 */
namespace ClientMV.Roguelike
{
    public class ReviseDeckEventCut : EventCut
    {
        public ReviseDeckEventCut()
            : base(RoguelikeEventType.ReviseDeck)
        {

        }

        public override void Process(RoguelikeModule roguelikeModule)
        {
            new ReviseDeckPopup.OpenMessage().Dispatch(null);
        }
    }
}
