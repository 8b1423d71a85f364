/*
 * A cut shown as Unknown on the map that hides another cut and forwards processing to it; the
 * scene uses ActualEventCut to choose the click behaviour.
 */
namespace ClientMV.Roguelike
{
    public class UnknownEventCut : EventCut
    {
        public UnknownEventCut(EventCut actualEventCut)
            : base(RoguelikeEventType.Unknown)
        {
            ActualEventCut = actualEventCut;
        }


        public EventCut ActualEventCut { get; private set; }


        public override void Process(RoguelikeModule roguelikeModule)
        {
            ActualEventCut.Process(roguelikeModule);
        }
    }
}
