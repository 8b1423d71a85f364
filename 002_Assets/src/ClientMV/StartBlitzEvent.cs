/*
 * Tutorial step that, when parsed, dispatches the tutorial call to start the Blitz event.
 */
namespace ClientMV
{
    public class StartBlitzEvent : TutorialActivityBase
    {
        public StartBlitzEvent()
            : base()
        {
            this.Type = TutorialElementType.StartBlitzEvent;
        }

        public override void Parse()
        {
            new TutorialModule.StartBlitzEventCall().Dispatch();
        }
    }
}
