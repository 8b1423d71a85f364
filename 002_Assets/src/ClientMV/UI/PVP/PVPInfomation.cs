/*
 * Turns server ranker lists into display rows for a PVP ranking screen, padding both lists with
 * blank PVPUserData entries. When the user is unranked or already in the top list, the near list
 * is the same object as the top list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Protocol;
using Melvezo;

namespace ClientMV.UI.PVP
{
    public class PVPRankData
    {
        public List<PVPUserData> TopUsers = new List<PVPUserData>();
        public List<PVPUserData> NearUsers = new List<PVPUserData>();
        public TimeSpan SeasonEndTime = TimeSpan.Zero;

        public PVPRankData(List<PVPRanker> topRankers, List<PVPRanker> nearRankers, int? userRank)
        {
            // Example: 7 top rankers leave 3 blanks for 10 rows; more than 10 rankers make the
            // count negative and add no padding.
            var emptyDataCount = 10;

            if (topRankers != null)
            {
                foreach (var data in topRankers)
                {
                    TopUsers.Add(new PVPUserData(data));
                    emptyDataCount--;
                }
            }

            for (int i = 0; i < emptyDataCount; i++)
                TopUsers.Add(new PVPUserData());
            
            if (userRank == null || (topRankers != null && topRankers.Any(item => item.rank == userRank.Value)))
            {
                // Shares the same list instance rather than copying it.
                NearUsers = TopUsers;
                return;
            }

            emptyDataCount = 10;
            foreach (var data in nearRankers)
            {
                NearUsers.Add(new PVPUserData(data));

                // Only rankers placed below the user reduce padding; e.g. 4 near rankers, 2 ranked
                // after the user, give 8 blanks. nearRankers must be non-null here.
                if (data.rank > userRank.Value)
                    emptyDataCount--;
            }

            for (int i = 0; i < emptyDataCount; i++)
                NearUsers.Add(new PVPUserData());
        }
    } 
}
