using Newtonsoft.Json;

namespace ClientMV.Data
{
    /// <summary>
    /// Fields mode lets Json.NET set these readonly fields directly when deserializing, since the
    /// class has no constructor or setters to fill them.
    /// </summary>
    [JsonObject(MemberSerialization.Fields)]
    public class BlitzChallengePaneltyData
    {
        /// <summary>
        /// 自分リーダーHP
        /// </summary>
        public readonly int MyLeaderHp;
        /// <summary>
        /// 相手リソース
        /// </summary>
        public readonly int OpponentResource;
        /// <summary>
        /// 相手キャラカードパワー
        /// </summary>
        public readonly int OpponentATKHP;
        /// <summary>
        /// 相手手札数
        /// </summary>
        public readonly int OpponentCard;
        /// <summary>
        /// 相手手札強化数
        /// </summary>
        public readonly int OpponentCardUpgrade;
        /// <summary>
        /// 連勝ボーナスの有無
        /// </summary>
        public readonly int WinningStreakBonus;
    }
}
