namespace ClientMV.Data
{
    public class SpecialMissionData : StageDataBase
    {
        /// <summary>
        /// The defaults set here stay in place unless the loaded data supplies other values.
        /// </summary>
        private SpecialMissionData()
        {
            MyLife = 2000;
            // This object only holds clear values.
            ClearData = new StageClearData(0); // 단순 값 보관 용이며 보상 받는 데 사용하지 않는다.
        }

        public int? NextStageID { get; set; }
    }
}
