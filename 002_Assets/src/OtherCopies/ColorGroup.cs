using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Melvezo.ComponentExtMethod;
using static Melvezo.ListExtMethod;
using static Melvezo.StringExtMethod;
using Sirenix.OdinInspector;

/// <summary>
/// 가지고 있는 Graphic 컴포넌트들의 색상을 동시에 변경합니다.
/// </summary>
public partial class ColorGroup : MonoBehaviour
{
    [Serializable]
    public partial class ColorSet
    {
        [ShowInInspector]
        public Color Color
        {
            get => color;
            set
            {
                color = value;
            }
        }
        [ShowInInspector]
        public Graphic[] Targets
        {
            get => targets;
            set
            {
                targets = value;
            }
        }

        /// <summary>
        /// Null targets are skipped. The constructor always starts with an empty array rather than
        /// null.
        /// </summary>
        public void Apply()
        {
            if (targets == null)
            {
                return;
            }

            foreach (var target in targets)
            {
                target.color = color;

                // Play 상태가 아닐경우에만 SetActive 를 false 및 true 로 강제로 설정합니다. 이는 에디터 인스펙터에서 변경된사항이 화면에 바로 반영되지 않는 문제를 해결하기 위함.
                // 빌드 과정에서 Play 상태에 대한 예외처리를 하였으므로, 인스펙터에서 잠깐 활성화 비활성화 작용을 거친후 정상 상태로 돌아오더라도 기능에는 문제 없음.
                if (!Application.isPlaying)
                {
                    target.SetActive(false);
                    target.SetActive(true);
                }
            }
        }

        public ColorSet()
        {
            targets = new Graphic[0];
        }
    }

    [ShowInInspector]
    [ValueDropdown("GetAllSets")]
    public string CurrentSet
    {
        get => currentSet;
        // Assigning a set name applies its colours at once. This is how the inspector dropdown
        // takes effect.
        set
        {
            currentSet = value;
            Apply();
        }
    }

    /// <summary>
    /// Returns the dropdown choices: names of non-null sets with a non-empty name, each listed
    /// once, in first-seen order.
    /// </summary>
    public List<string> GetAllSets()
    {
        List<string> allColors = new List<string>();
        foreach (var colorSet in colorSets)
        {
            if (colorSet != null && !colorSet.Name.IsNullOrEmpty())
            {
                allColors.AddIfNotExist(colorSet.Name);
            }
        }

        return allColors;
    }

    [Button]
    private void Apply()
    {
        // Every set whose name matches is applied, in list order. With duplicate names, a later
        // set overwrites colours on any shared target.
        foreach (var colorSet in colorSets)
        {
            if (colorSet != null && colorSet.Name == currentSet)
            {
                colorSet.Apply();
            }
        }
    }
}
