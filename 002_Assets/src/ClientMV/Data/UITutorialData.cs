/*
 * One tutorial step read from JSON. [JsonProperty] lets Newtonsoft.Json use the private setters,
 * so these values cannot be set from outside the class.
 */
using Newtonsoft.Json;

namespace ClientMV.Data
{
    /// <summary>튜토리얼 데이터 </summary>
    public class UITutorialData
    {
        [JsonProperty]
        public int Key { get; private set; }

        [JsonProperty]
        public UITutorialModule.Progress Progress { get; private set; }

        [JsonProperty]
        public string Scene { get; private set; }
        
        [JsonProperty]
        public UITutorialModule.Action Action { get; private set; }
        
        /// <summary>
        /// Delay, like PositionY, is kept as text rather than as a number.
        /// </summary>
        [JsonProperty]
        public string Delay { get; private set; }

        [JsonProperty]
        public bool Wait { get; private set; }

        [JsonProperty]
        public string MsgKey { get; private set; }

        [JsonProperty]
        public string PositionY { get; private set; }

        [JsonProperty]
        public string TargetPath { get; private set; }

        [JsonProperty]
        public string SecondTargetPath { get; private set; }

        [JsonProperty]
        public string AttentionTarget { get; private set; }

        [JsonProperty]
        public string AdditionalData { get; private set; }
    }
}
