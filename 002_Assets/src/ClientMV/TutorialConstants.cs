using ClientMV.Localization;

namespace ClientMV
{
    /// <summary>
    /// All fields are static readonly rather than const, so other assemblies read the current
    /// values at runtime instead of copying them in at compile time. Changing a value here needs no
    /// rebuild of code that only references it.
    /// </summary>
    public static class TutorialConstants
    {
        /// <summary>
        /// 튜토리얼 강조표시되는 버튼의 글씨체 색깔
        /// </summary>
        public static readonly string BUTTON_COLOR = "#FF1300";

        /// <summary>
        /// 튜토리얼 강조표시되는 버튼에 있는 카드 단어 글씨체 색깔
        /// </summary>
        public static readonly string CARD_COLOR = "#005EE6";

        /// <summary>
        /// JSON 튜토리얼 헤더에 뜨는 Localization 값의 Prefix
        /// </summary>
        public static readonly string TUTORIAL_PREFIX = "TutorialMsg/";

        /// <summary>
        /// JSON 튜토리얼 기본 언어 설정, 어떤 언어도 해당 되지 않을 시 적용
        /// </summary>
        public static readonly Language DEFAULT_LANGUAGE = Language.Korean;
        
        /// <summary>
        /// <para>ENABLE_ATTENDANCECHECK = 출석 확인 시작 (1차)</para>
        /// </summary>
        public static readonly string ENABLE_ATTENDANCECHECK = "EnableAttendanceCheck";

        /// <summary>
        /// "Campaign_NotCleared" = 캠페인 클리어 여부 플레이어 프램스 설정 값
        /// </summary>
        public static readonly string CAMPAIGN_100002_CLEAR = "Campaign_NotCleared";

        public static readonly string SHOW_BACKBUTTON_KEY = "Introduce_DeckEditor";

        public static readonly string CLEAR_SHOPTUTORIAL_HARDCODED = "Get_AdvancedCardPack";

        /// <summary>
        /// Each value is an exact, case-sensitive string, so editing one makes any lookup done with
        /// the old text stop matching.
        /// </summary>
        public static readonly string SHOP_COMPLETE_PREF = "ShopTutorialComplete";

        public static readonly string PVP_TUTORIAL_MARKER = "PvpTutorialStarted";

        public static readonly string TUTORIAL_LOCALIZATION_FILE = "Tutorial/Tutorial";
    }
}
