/*
 * Chooses and builds the opposing AI leader. Tutorials use the fixed humanoid name. Otherwise
 * GetAILeaderName picks at random among the user's leaders, after removing the player's own leader
 * and six player-character names. It falls back to the fixed name when no user is loaded or no
 * name is left. CreateAILeader then builds the logic leader with that leader's stored default HP.
 */
using ClientMV.AssetBundle;
using static ClientMV.Data.DB;
using EvtaRel.Duel;
using Melvezo;
using SELRINOR.Network;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClientMV.DuelScene
{
    public static class AILeaderFactory
    {
        private static readonly string SHIELDHumanoid = "SHIELDTrainingHumanoid";
        private static readonly List<string> LeaderNameList;

        static List<string> AIPracticeList()
        {
            List<string> aiPracticeLeaders = new List<string>();
            // Keeps the order of LeaderNameList and adds only leaders whose data has
            // AIPracticeLeader set.
            foreach(var leaderName in LeaderNameList)
            {
                var leaderData = LeaderDataRepository.Find(leaderName);
                if(leaderData.AIPracticeLeader)
                    aiPracticeLeaders.Add(leaderName);
            }

            return aiPracticeLeaders;
        }

        public static EvtaRel.Duel.Leader CreateAILeader(string myLeaderName, bool isTutorial, bool leaderSkillUsable)
        {
            string aiLeaderName = !isTutorial ? GetAILeaderName(myLeaderName) : SHIELDHumanoid;
            // Monster는 0을 넘겨주면 Runtime Exception이 발생함. 따라서, 서버 세팅 파일 참조함.
            int monsterHP = LeaderDataRepository.Find(aiLeaderName).DefaultHp;
            return LeaderDataRepository.CreateLogicLeader(aiLeaderName, monsterHP, leaderSkillUsable);
        }

        private static string GetAILeaderName(string myLeaderName)
        {
            var serverDataModule = GameSystem.FindModule<ServerDataModule>();
            var user = serverDataModule.User;
            if(user == null) return SHIELDHumanoid;

            List<string> aiLeaderList = user.Leader.ReadAll().Select((leader) => leader.leaderName.RawValue).ToList();
            // List.Remove drops only the first match, so a name listed twice still appears once.
            aiLeaderList.Remove(myLeaderName);
            aiLeaderList.Remove("PlayerMale01");
            aiLeaderList.Remove("PlayerMale02");
            aiLeaderList.Remove("PlayerMale03");
            aiLeaderList.Remove("PlayerFemale01");
            aiLeaderList.Remove("PlayerFemale02");
            aiLeaderList.Remove("PlayerFemale03");

            if(aiLeaderList.Count == 0)
                return SHIELDHumanoid;

            // The upper bound of Next is exclusive, so with 3 names the index is 0, 1 or 2.
            return aiLeaderList[new Random().Next(0, aiLeaderList.Count)];
        }

        public static bool IsSHIELDHumanoid(EvtaRel.Duel.Leader leader)
        {
            // Compares by leader name only.
            return leader.Name == SHIELDHumanoid;
        }
    }
}
