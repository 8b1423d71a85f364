/*
 * One search result row. Awake finds the label as the first child of the first child, SetName
 * writes it, and OnClick passes the displayed text to OnClickCallback, which the owning search box
 * assigns.
 */
using Melvezo;
using System;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Localization;

namespace ClientMV.DebugMenu
{
    internal class SearchResultContent : MonoBehaviour
    {
        private Text characterName;
        public Action<string> OnClickCallback { get; set; }

        public void Awake()
        {
            var child = this.gameObject.transform.GetChild(0);
            var grandchild = child.transform.GetChild(0);
            this.characterName = grandchild.GetComponent<Text>();
        }

        public void SetName(string inputName)
        {
            this.characterName.CheckDefaultFont().text = inputName;
        }

        public void OnClick()
        {
            // The callback receives the label text, so the selected value is exactly what SetName
            // displayed.
            this.OnClickCallback(this.characterName.text);
        }

        public string GetName()
        {
            return this.characterName.text;
        }
    }
}
