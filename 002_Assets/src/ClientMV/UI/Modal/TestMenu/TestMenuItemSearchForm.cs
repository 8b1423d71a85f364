/*
 * Builds a debug-menu row from the same form prefab, replacing the dropdown with a cloned button.
 * That button opens a SearchBoxV2 over the candidate list and shows the chosen candidate as its
 * own text. That text is the only place the selection is stored. The OK button passes the
 * selection and the field text to the callback, and it stays disabled until the callback finishes.
 */
using Melvezo;
using IxmeZa;
using System;
using System.Collections;
using System.Collections.Generic;
using ClientMV.Sound;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ClientMV.DebugMenu;

namespace ClientMV.UI.Modal.TestMenu
{
    class TestMenuItemSearchForm : TestMenuItemBase
    {
        private readonly Button okButton;

        private TestMenuItemSearchForm(string label, List<string> candidateList, string inputFieldText, string buttonName, Color buttonColor, Func<string, string, IEnumerator> onClickedAsync)
        {
            var menuPrefab = BundleResources.Load<GameObject>("Prefabs/UI/TestMenuItemForm");
            GameObject = UnityEngine.Object.Instantiate(menuPrefab);
            GameObject.name = "TestMenuSearchForm";

            var labelText = GameObject.GetComponentInChildren<Text>();
            labelText.text = label;

            var inputField = GameObject.GetComponentInChildren<InputField>();
            var inputFieldHolderText = inputField.GetComponentInChildren<Text>();
            inputFieldHolderText.text = inputFieldText;

            okButton = GameObject.GetComponentInChildren<Button>();
            // The clone is taken before the OK button's text, colour and listener are set, so it
            // carries none of them.
            var searchBoxButton = UnityEngine.Object.Instantiate<Button>(okButton, okButton.transform.parent);
            searchBoxButton.transform.SetAsFirstSibling();

            var dropdown = GameObject.GetComponentInChildren<Dropdown>();
            var dropdownLayout = dropdown.GetComponent<LayoutElement>();
            var searchBoxButtonLayout = searchBoxButton.GetComponent<LayoutElement>();
            // Gives the clone the dropdown's width so that it takes the dropdown's place before
            // the dropdown is destroyed.
            searchBoxButtonLayout.minWidth = dropdownLayout.minWidth;
            searchBoxButtonLayout.preferredWidth = dropdownLayout.preferredWidth;
            UnityEngine.Object.Destroy(dropdown.gameObject);

            var searchBoxButtonText = searchBoxButton.GetComponentInChildren<Text>();
            // An empty list leaves the text empty, and that empty string is what OK sends if
            // nothing is ever chosen.
            searchBoxButtonText.text = candidateList.Count > 0 ? candidateList[0] : string.Empty;

            searchBoxButton.onClick.AddListener(delegate() {
                // The popup is looked up at click time, so the row must already sit under a
                // TestMenuPopup by then.
                var popup = GameObject.GetComponentInParent<TestMenuPopup>();
                var searchBoxPrefab = BundleResources.Load<SearchBoxV2>("Prefabs/UI/SearchBoxV2");
                var searchBoxObj = UnityEngine.Object.Instantiate(searchBoxPrefab, popup.transform);
                searchBoxObj.Initialize(candidateList, delegate (string selected)
                {
                    searchBoxButtonText.text = selected;
                });
            });

            var okButtonText = okButton.GetComponentInChildren<Text>();
            okButtonText.text = buttonName;
            var image = okButton.GetComponentInChildren<Image>();
            image.color = buttonColor;
            okButton.onClick.AddListener(() =>
            {
                // The selection and the field text are read when the click fires, not when the
                // listener is added.
                Chore.Execute(OnClickOkButton(searchBoxButtonText.text, inputField.text, onClickedAsync));
            });
        }

        private IEnumerator OnClickOkButton(string selectedCandidate, string inputText, Func<string, string, IEnumerator> onClickedAsync)
        {
            SoundModule.PlayUISound(UISound.Click);

            okButton.interactable = false;

            if (onClickedAsync != default(Func<string, string, IEnumerator>))
            {
                yield return onClickedAsync(selectedCandidate, inputText);
            }

            // Skipped when the button was destroyed during the callback, because Unity's equality
            // operator reports a destroyed object as null.
            if (okButton != default(Button))
            {
                okButton.interactable = true;
            }
        }

        public static TestMenuItemSearchForm CreateWithInputField(string label, List<string> candidatelist, string fieldText, string buttonName, Color buttonColor, Action<string, string> onClicked)
        {
            return new TestMenuItemSearchForm(label, candidatelist, fieldText, buttonName, buttonColor, (searchBoxButtonText, inputFieldText) =>
            {
                onClicked(searchBoxButtonText, inputFieldText);
                // Returns no enumerator, so the click handler finishes as soon as the action
                // returns.
                return null;
            });
        }
    }
}
