using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 전장 배경 이미지를 BgName 으로 바꾼다 (연출 기록)
    /// </summary>
    public class ChangeBackGoundImg : ExecutionBase
    {
        [JsonProperty]
        public readonly string BgName;

        [JsonConstructor]
        public ChangeBackGoundImg(string bgName)
        {
            BgName = bgName;
        }
    }
}
