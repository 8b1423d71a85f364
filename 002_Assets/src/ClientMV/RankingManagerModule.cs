/*
 * Abstract base for ranked entry modules: Initiate sends a player the subclass reports as first
 * tier into a server-run PVE duel and everyone else to matchmaking, and GetLastSeasonData(key)
 * reads the user's stored season record for subclasses.
 */
using ClientMV.Protocol;
using Melvezo;
using SELRINOR.Network;
using UnityEngine;

namespace ClientMV
{
    internal abstract class RankingManagerModule : Module
    {
        /// <summary>
        /// Filled by injection, which GetLastSeasonData relies on.
        /// </summary>
        [Injection]
        private ServerDataModule serverData;
        
        protected RankingManagerModule()
        {
        }

        public void Initiate(System.Action failCallback)
        {
            if (CheckIsFirstTier())
                StartServerPVE(failCallback);
            else
                SwitchToMatching();
        }
        
        protected SeasonRecordRow GetLastSeasonData(string seasonKey)
        {
            return this.serverData.User.SeasonRecord.ReadByKey(seasonKey);
        }
        
        public abstract bool CheckIsFirstTier();

        public abstract void StartServerPVE(System.Action failCallback);
        
        public abstract void SwitchToMatching();

        public abstract SeasonRecordRow GetLastSeasonData();
    }
}
