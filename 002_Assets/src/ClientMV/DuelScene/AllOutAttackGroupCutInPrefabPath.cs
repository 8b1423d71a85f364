/*
 * Builds the resource path and cut type for the group cut-in from the number of attackers. A count
 * from 1 to 12 selects a letter from A to L. The path is a prefix plus that letter plus "_ver2".
 * The prefix comes from the side's extra-key data, or from the default when that data is empty.
 * For example, 3 attackers with no configured prefix give
 * "Prefabs/Cutscene/AllOutAttack/AllOutAttackTypeC_ver2" and cut type 3. Counts outside 1 to 12
 * log a warning and leave PrefabPath null and GroupCutInType at its default.
 */
namespace ClientMV.DuelScene
{
    using System.Collections.Generic;
    using Melvezo;
    using UnityEngine;

    internal class AllOutAttackGroupCutInPrefabPath 
    {
        #region Private Fields

        private int numAttackers;
        private bool isMyLeaders;
        private AllOutAttackSequenceDataGetter sequenceDataGetter = new AllOutAttackSequenceDataGetter();

        /// <summary>
        /// The list index is numAttackers - 1, and the list's 12 entries set the upper limit on
        /// attackers.
        /// </summary>
        private static readonly List<char> CutInTypeSurfixList = new List<char>()
        {
            'A' , 
            'B' , 
            'C' , 
            'D' , 
            'E' , 
            'F' , 
            'G' , 
            'H' , 
            'I' , 
            'J' , 
            'K' , 
            'L'
        };

        private readonly string GroupCutInPrefabPathPrefixDefault = "Prefabs/Cutscene/AllOutAttack/AllOutAttackType";
        private readonly string Surfix = "_ver2";

        #endregion Private Fields

        #region Public Constructors

        public AllOutAttackGroupCutInPrefabPath(int numAttackers, bool isMyLeaders)
        {
            this.numAttackers = numAttackers;
            this.isMyLeaders = isMyLeaders;
            Initialize();
        }

        #endregion Public Constructors

        #region Public Properties

        public string PrefabPath { get; private set; }
        public AllOutAttackGroupCutInType GroupCutInType { get; private set; }

        #endregion Public Properties

        #region Private Methods

        private void Initialize()
        {
            // Runs before any indexing, so counts of 0, negative numbers or more than 12 never
            // reach CutInTypeSurfix.
            if (HasCorrespondingPrefab() == false)
            {
                Debug.LogWarning("Can Not Find Corresponding AllOutAttackGroupCutIn Prefab - NumAttackers : " + numAttackers);
                return;
            }

            var prefabPathPrefix = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.AllOutAttackGroupCutInPrefabPrefix, isMyLeaders).GetString();
            // A null or empty configured prefix falls back to the default prefix.
            if(prefabPathPrefix.IsNullOrEmpty())
            {
                prefabPathPrefix = GroupCutInPrefabPathPrefixDefault;
            }

            PrefabPath = prefabPathPrefix + CutInTypeSurfix() + Surfix;
            ParseAllOutAttackType();
        }

        private bool HasCorrespondingPrefab()
        {
            return (numAttackers > 0) && (numAttackers <= CutInTypeSurfixList.Count);
        }
        
        private char CutInTypeSurfix()
        {
            int arrayIndex = numAttackers - 1;
            return CutInTypeSurfixList[arrayIndex];
        }

        private void ParseAllOutAttackType()
        {
            // Uses char arithmetic: 'C' - 'A' + 1 = 3. The result always equals numAttackers.
            int cutType = (CutInTypeSurfix() - 'A') + 1;
            GroupCutInType = (AllOutAttackGroupCutInType)cutType;
        }
        #endregion Private Methods
    }
}
