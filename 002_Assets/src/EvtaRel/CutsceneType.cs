namespace EvtaRel
{
    /// <summary>
    /// 중단점 이후 등장하는 연출 *(중단점에서 연출이 만들어질 수도 있음)
    /// </summary>
    public enum CutsceneType
    {
        /// <summary>
        /// 월드맵 이야기로
        /// </summary>
        WorldmapDialogue,

        /// <summary>
        /// 전장 이야기로
        /// </summary>
        BattlefieldDialogue,

        /// <summary>
        /// 계속(특별한 이벤트 없음)
        /// </summary>
        Continue,

        /// <summary>
        /// 대사가 있는 연출만 
        /// : Recruite Card, Station Create, Station Extension, other new nodes... 
        /// </summary>
        GeneralDialogue,
    }
}
