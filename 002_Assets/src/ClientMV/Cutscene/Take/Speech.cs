/*
 * Deserializable speech line tied to a speaker; its candidate localization key joins the prefix
 * and the speaker, so prefix P and speaker A give P/A.
 */
using Newtonsoft.Json;

namespace ClientMV.Cutscene.Take
{
    public class Speech : LocalizableText
    {
        [JsonProperty]
        public string? Speaker;

        public Speech() : base(CutsceneValues.LocalizeKeyPrefix, CutsceneValues.DefaultLanguage) { }

        public override string GetCandidateKey(string prefix)
        {
            string key = $"{prefix}/{Speaker}";
            return key;
        }
    }
}
