/*
 * Tutorial step that, when parsed, dispatches the tutorial call to start the Horde event.
 */
namespace ClientMV
{
    public class StartHordeEvent : TutorialActivityBase
    {
        public StartHordeEvent()
            : base()
        {
            this.Type = TutorialElementType.StartHordeEvent;
        }

        public override void Parse()
        {
            new TutorialModule.StartHordeEventCall().Dispatch();
        }
    }
}
