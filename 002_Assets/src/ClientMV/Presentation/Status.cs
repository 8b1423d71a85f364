/*
 * Holds one named color state as a list of per-target properties. The constructor snapshots each
 * target's current color through CreateProperty, and Apply pushes every stored property back in
 * list order.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.Presentation
{
    /// <summary>
    /// ColorSelector 의 상태 하나: 이름과, 대상마다 적용할 색
    /// </summary>
    [Serializable]
    internal class Status
    {
        [SerializeField]
        private string colorSetName;

        [SerializeField, ListDrawerSettings(DraggableItems = false, HideAddButton = true)]
        private List<Property> propertyList;

        public string ColorSetName
        {
            get { return colorSetName; }
        }

        /// <summary>
        /// colorSetName is not assigned here, so ColorSetName is null for a state built this way.
        /// </summary>
        public Status(List<Target> targetList)
        {
            propertyList = new List<Property>();
            foreach (var target in targetList)
            {
                propertyList.Add(target.CreateProperty());
            }
        }

        public void Apply()
        {
            foreach (var property in propertyList)
            {
                property.Apply();
            }
        }
    }
}
