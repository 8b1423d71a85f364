/*
 * A game module that holds one on/off flag per BattlelineAttackType. Registration resets every
 * flag to false. DetermineOptions then sets the flags for a given duel from a budget table chosen
 * by player level. The table row is named by side and duel mode, and the column by feature plus
 * "Final" or "Common". A cell value of "O" turns a feature on.
 */
namespace ClientMV.DuelScene
{
    using System;
    using System.Collections.Generic;
    using EvtaRel;
    using EvtaRel.Duel;
    using Data;
    using Melvezo;
    using SELRINOR.Network;
    using UnityEngine;

    public class AllOutAttackOptionModule : Module
    {
        #region Private Fields

        /// <summary>
        /// Reset fills this with every enum value, which is what allows GetOption to use the
        /// indexer directly.
        /// </summary>
        private Dictionary<BattlelineAttackType, bool> allOutAttackTypes = new Dictionary<BattlelineAttackType, bool>();

        #endregion Private Fields

        #region Public Constructors

        public AllOutAttackOptionModule()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        public bool LockOption { get; set; }

        #endregion Public Properties

        #region Public Methods

        public override void OnRegistered()
        {
            Reset();
        }

        public void SetOption(BattlelineAttackType type, bool active)
        {
            allOutAttackTypes[type] = active;
        }

        public bool GetOption(BattlelineAttackType type)
        {
            // Throws KeyNotFoundException for a type that is not in the dictionary, so Reset, run
            // from OnRegistered, has to come first.
            return allOutAttackTypes[type];
        }

        public void Reset()
        {
            foreach (var value in Enum.GetValues(typeof(BattlelineAttackType)))
            {
                // Enum.GetValues returns boxed values, so each one is cast back before it is used
                // as a key.
                var boxedAllOutAttackType = (BattlelineAttackType)value;
                allOutAttackTypes[boxedAllOutAttackType] = false;
            }
        }

        private int GetPlayerLevel()
        {
            var network = GameSystem.FindModule<ServerDataModule>();
            try
            {
                // Any failure while reading the level, including a missing module or missing user
                // data, is caught and treated as level 0.
                int level = network.User.LevelAndExp.TryRead().level;
                return level;
            }
            catch
            {
                return 0;
            }
        }

        public void DetermineOptions(Duel duel, PlayerNo playerNo, bool leaderDead)
        {
            // In simple mode only these three flags are forced off and the method returns early.
            // The other flags keep whatever values they already had.
            if (duel.Flags.Contains(DuelFlag.UseSimpleAllOutAttack))
            {
                SetOption(BattlelineAttackType.UseLeaderPopup, false);
                SetOption(BattlelineAttackType.UseGroupPanel, false);
                SetOption(BattlelineAttackType.UseSideCutIn, false);
                return;
            }
            // "My" when the attacking player is the local player, and "Enemy" otherwise.
            var attackPlayerType = duel.MyPlayerNo != playerNo ? "Enemy" : "My";
            string duelModeType = string.Empty;
            switch (duel.DuelType)
            {
                case DuelType.RandomPVP:
                case DuelType.FriendPVP:
                case DuelType.RankingPVP:
                case DuelType.RankingPVE:
                case DuelType.LabArena:
                    duelModeType = "PVP"; break;
                case DuelType.OriginalStory:
                    duelModeType = "Event"; break;
                case DuelType.SpecialMission:
                    duelModeType = "SpecialMission"; break;
                case DuelType.CampaignStage:
                    duelModeType = "Story"; break;
                case DuelType.Infinity:
                    duelModeType = "Infinity"; break;
                case DuelType.BlitzPVE:
                case DuelType.BlitzPVP:
                    duelModeType = "SlotMachine"; break;
                default:
                    duelModeType = "Common"; break;
            }
            // For example, an enemy attack in RankingPVE gives "EnemyPVP", and a local attack in
            // CampaignStage gives "MyStory".
            var budgetKey = attackPlayerType + duelModeType;

            int level = GetPlayerLevel();
            var budgetTable = BattlelineAttackOptionData.GetModeTable(level);
            // The indexer throws if the level's table has no row for budgetKey.
            Dictionary<string, string> budget = budgetTable[budgetKey];

            // Selects the column variant: with a dead leader, "GroupPanel" is looked up as
            // "GroupPanelFinal".
            string leaderDeadPostfix = leaderDead ? "Final" : "Common";
            SetOption(BattlelineAttackType.UseLeaderPopup, IsActive("LeaderPopup", leaderDeadPostfix, budget));
            SetOption(BattlelineAttackType.UseGroupPanel, IsActive("GroupPanel", leaderDeadPostfix, budget));
            SetOption(BattlelineAttackType.UseSideCutIn, IsActive("CharacterPanel", leaderDeadPostfix, budget));
            SetOption(BattlelineAttackType.UseLastCharacterPanel, IsActive("LastCharacterPanel", leaderDeadPostfix, budget));
            SetOption(BattlelineAttackType.UseOnomatopoeicEffect, IsActive("UseOnomatopoeicEffect", leaderDeadPostfix, budget));
            SetOption(BattlelineAttackType.UseInitiationOnomatopoeic, IsActive("InitiationOnomatopoeic", leaderDeadPostfix, budget));
            SetOption(BattlelineAttackType.UseAttackCount, IsActive("UseAttackCount", leaderDeadPostfix, budget));
            SetOption(BattlelineAttackType.UseAttackCountOnomatopoeic, IsActive("AttackCountOnomatopoeic", leaderDeadPostfix, budget));
            SetOption(BattlelineAttackType.UseSmashOnomatopoeic, IsActive("SmashOnomatopoeic", leaderDeadPostfix, budget));
        }

        private bool IsActive(string name, string postfix, Dictionary<string, string> table)
        {
            string value;
            if(table.TryGetValue(name + postfix, out value))
            {
                // The comparison ignores case, so "o" and "O" enable the feature; any other text
                // disables it.
                return value.ToUpper() == "O";
            }
            else
            {
                // A missing column is logged as an error and the feature is left disabled.
                Debug.LogError(name + postfix + " 테이블에 없습니다.");
                return false;
            }
        }
        #endregion Public Methods
    }
}
