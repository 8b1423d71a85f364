/*
 * Keeps named color sets, each one a color plus a list of Graphic targets, and assigns CurrentSet
 * to color every set with that name. Odin inspector attributes show the set names as a dropdown
 * and expose Apply as a button.
 */
using Melvezo;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class ColorGroup : MonoBehaviour
{
    [SerializeField, HideInInspector]
    string currentSet;
    [SerializeField]
    List<ColorSet> colorSets = new List<ColorSet>();

    [Serializable]
    public class ColorSet
    {
        [ShowInInspector]
        public string Name;

        [SerializeField, HideInInspector]
        Color color;
        [SerializeField, HideInInspector]
        Graphic[] targets = new Graphic[0];

        [ShowInInspector]
        public Color Color { get { return color; } set { color = value; } }

        [ShowInInspector]
        public Graphic[] Targets { get { return targets; } set { targets = value; } }

        public void Apply()
        {
            // A null targets array is skipped.
            if (targets == null)
                return;

            foreach (var graphic in targets)
            {
                graphic.color = color;
                if (Application.isPlaying == false)
                {
                    graphic.SetActive(false);
                    graphic.SetActive(true);
                }
            }
        }
    }

    #region Inspector
    [ShowInInspector, ValueDropdown("GetAllSets")]
    public string CurrentSet
    {
        get { return currentSet; }
        // Changing the set applies it at once; the backing field is serialized but hidden.
        set { currentSet = value; Apply(); }
    }

    /// <summary>
    /// 인스펙터용 목록
    /// </summary>
    public List<string> GetAllSets()
    {
        var results = new List<string>();
        foreach (var state in colorSets)
        {
            if (state == null || state.Name.IsNullOrEmpty())
                continue;

            // Null sets and empty names are skipped, and duplicate names appear once.
            results.AddIfNotExist(state.Name);
        }
        return results;
    }

    /// <summary>
    /// 모드 바꾸기
    /// </summary>
    [Button]
    void Apply()
    {
        foreach(var set in colorSets)
        {
            // Every set with a matching name is applied in list order, so on shared targets the
            // later set's color wins.
            if (set != null && set.Name == currentSet)
            {
                set.Apply();
            }
        }
    }
    #endregion
}
