/*
 * One clickable search result: its label text is shown and is also passed to OnClickCallback when
 * clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Localization;

namespace ClientMV.DebugMenu
{
    partial class SearchResultContent : MonoBehaviour
    {
        public Action<string> OnClickCallback { get; set; }

        public void Awake()
        {
            // The label is read from the first child of the first child, so the prefab must keep
            // that hierarchy.
            Transform parentTransform = gameObject.transform.GetChild(0).transform.GetChild(0);
            characterName = parentTransform.GetComponent<Text>();
        }

        // string을 받아서 character Name 설정해주기
        public void SetName(string inputName)
        {
            FontManager.CheckDefaultFont(characterName).text = inputName;
        }

        public void OnClick()
        {
            // Passing the label text gives the callback exactly what SetName wrote.
            OnClickCallback(characterName.text);
        }

        public string GetName()
        {
            return characterName.text;
        }
    }
}
