/*
 * Field-only scroll item data for one ranking arena row, flagging the user's own row.
 */
namespace ClientMV.UI.RankingArena
{
    public class RankingAreanaRankScrollData : IScrollItemData
    {
        public int Rank;
        public string UserName;
        public string GuildName;
        public string LeaderCardName;
        public int Score;
        public bool IsMyRank;
    }
}
