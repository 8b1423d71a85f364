using System;
using System.Linq;
using Newtonsoft.Json;

namespace ClientMV.Cutscene.Take
{
    /// <summary>
    /// Show 로 올린 캐릭터 박스를 내립니다. Characters 는 쉼표로 나눈 캐릭터 이름들("*" 이면 모두).
    /// </summary>
    public class Hide : TakeBase
    {
        [JsonProperty]
        public string Characters;

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            var characters = (Characters ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Trim()).ToList();

            controller.AddShot(ShotType(), () =>
            {
                dialogue.HideBox(characters);
            });
        }

        public override CutsceneShotType ShotType() => CutsceneShotType.FastForwardable;
    }
}
