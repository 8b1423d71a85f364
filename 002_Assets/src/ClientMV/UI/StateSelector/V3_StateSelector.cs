/*
 * Switches a group of UI components between named States. Awake applies defaultStateName once. Set
 * finds a state by name, ignoring case, applies every property in it, and records its name in
 * currentStateName, which the inspector shows read-only.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClientMV.UI.StateSelector
{
    [DisallowMultipleComponent]
    public class StateSelector_V3 : UIBehaviour, IStateSelector, IStateEditor
    {
        [SerializeField, HorizontalGroup("default"), ValueDropdown("StateDropdownList")]  
        private string defaultStateName;
        #region 인스펙터에서 보이는 항목(Access p)

        #region 데이터 리스트
        /// <summary>
        /// Edited through a custom editor rather than the default list, since the field is hidden
        /// in the inspector.
        /// </summary>
        [Title("Data")]
        [SerializeField, HideInInspector]
        private List<State> stateList = new List<State>();
        #endregion

        #endregion

        #region Internal 변수
        [ShowInInspector]
        [DisplayAsString]
        private string currentStateName = string.Empty;
        #endregion

        #region Flow

        protected override void Awake()
        {
            base.Awake();

            // Set returns false and changes nothing when no state matches.
            if (defaultStateName != null)
            {
                Set(defaultStateName);
            }
        }
        
        #endregion

        #region Execute

        /// <summary>
        /// 선택된 상태로 UI를 변경합니다.
        /// </summary>
        /// <param name="name">변경하고자 하는 상태의 이름</param>
        /// <returns>상태의 변경 여부, 해당하는 상태가 없을 경우 false 반환</returns>
        public bool Set(string name)
        {
            // Both sides are upper-cased, so "show" matches "Show". When names differ only by
            // case, the first state in the list wins. A null name throws here.
            string key = name.ToUpper();
            var findState = stateList.Find(x => x.Name.ToUpper() == key);
            if (findState != null)
            {
                findState.Apply();
                // Stores the state's own spelling, not the argument's.
                currentStateName = findState.Name;
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 상태 이름. Set(nameof(Status.Show)) 처럼 넘깁니다.
        /// </summary>
        public enum Status
        {
            Show,
            MyTurn,
            OpponentTurn,
        }
    }
}
