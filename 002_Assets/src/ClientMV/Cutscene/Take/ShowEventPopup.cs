/*
 * Cutscene take that adds a single unskippable shot to the controller; when played, the shot asks
 * the dialogue to show the event popup named by the JSON-serialized EventPopupName.
 */
using Melvezo;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace ClientMV.Cutscene.Take
{
    public class ShowEventPopup : TakeBase
    {
        [JsonProperty] public string EventPopupName;

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            controller.AddShot(ShotType(), () =>
            {
                dialogue.ShowEventPopup(EventPopupName);
            });    
        }

        public override CutsceneShotType ShotType()
        {
            return CutsceneShotType.Unskippable;
        }
    }
}
