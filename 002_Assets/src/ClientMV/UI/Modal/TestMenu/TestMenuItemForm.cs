/*
 * Builds one debug-menu row from a form prefab that holds a label, an optional dropdown, an
 * optional text field and a button. The static factories wrap either a plain action or a coroutine
 * into one signature that takes the dropdown text and the field text, and pass it to the private
 * constructor. The constructor hides the dropdown and the field, then shows each only when items
 * or hint text were supplied. A click hands OnButtonClicked to Chore.Execute, which keeps the
 * button disabled until the callback's enumerator finishes. The filter variant turns the field
 * into a live search over the dropdown's original item list.
 */
using Melvezo;
using IxmeZa;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Sound;
using UnityEngine.Events;
using ClientMV.DebugMenu;

namespace ClientMV.UI.Modal.TestMenu
{
    public class TestMenuItemForm : TestMenuItemBase
    {
        public readonly Text LabelText;
        public readonly Dropdown Dropdown;
        public readonly InputField InputField;

        private readonly Button button;

        /// <summary>
        /// Holds the single callback shape every factory produces; the synchronous wrappers return
        /// null instead of an enumerator.
        /// </summary>
        private readonly Func<string, string, IEnumerator> onClickedAsync;

        private TestMenuItemForm(string label, List<string> dropdownItems, string fieldHolderText, string buttonName, Color buttonColor, Func<string, string, IEnumerator> onClickedAsync)
        {
            var menuPrefab = BundleResources.Load<GameObject>("Prefabs/UI/TestMenuItemForm");
            GameObject = UnityEngine.Object.Instantiate(menuPrefab);
            GameObject.name = "TestMenuForm";
            // Relies on the prefab's child order, because the first Text found in the hierarchy is
            // taken as the label.
            LabelText = GameObject.GetComponentInChildren<Text>();
            LabelText.text = label;
            Dropdown = GameObject.GetComponentInChildren<Dropdown>();
            InputField = GameObject.GetComponentInChildren<InputField>();
            // Writes the hint into the first Text found under the field.
            InputField.GetComponentInChildren<Text>().text = fieldHolderText;
            button = GameObject.GetComponentInChildren<Button>();
            var text = button.GetComponentInChildren<Text>();
            var image = button.GetComponentInChildren<Image>();

            // Both controls start hidden, so a form built without items or hint text shows only
            // the label and the button.
            Dropdown.SetActive(false);
            InputField.SetActive(false);

            // Only a null list keeps the dropdown hidden; an empty list still shows it, with no
            // options.
            if (dropdownItems != default(List<string>))
            {
                SetDropdownItems(dropdownItems);
                Dropdown.SetActive(true);
            }
            // A null hint keeps the field hidden, while an empty string still shows it.
            if(fieldHolderText != default(string))
            {
                InputField.SetActive(true);
            }

            text.text = buttonName;
            image.color = buttonColor;

            this.onClickedAsync = onClickedAsync;
            button.onClick.AddListener(() =>
            {
                Chore.Execute(OnButtonClicked);
            });
        }

        public static TestMenuItemForm CreateFormWithDropdown(string label, List<string> dropdownItems, string buttonName, Color buttonColor, Action<string> onClicked)
        {
            // The field text is ignored; the action runs synchronously inside the delegate call,
            // so nothing is returned for the click handler to wait on.
            return new TestMenuItemForm(label, dropdownItems, default(string), buttonName, buttonColor, (dropdownText, inputFieldText) =>
            {
                onClicked(dropdownText);
                return null;
            });
        }
        public static TestMenuItemForm CreateFormWithDropdown(string label, List<string> dropdownItems, string buttonName, Color buttonColor, Func<string, IEnumerator> onClickedAsync)
        {
            return new TestMenuItemForm(label, dropdownItems, default(string), buttonName, buttonColor, (dropdownText, inputFieldText) =>
            {
                return onClickedAsync(dropdownText);
            });
        }

        public static TestMenuItemForm CreateFormWithInputField(string label, string fieldText, string buttonName, Color buttonColor, Action<string> onClicked)
        {
            return new TestMenuItemForm(label, default(List<string>), fieldText, buttonName, buttonColor, (dropdownText, inputFieldText) =>
            {
                onClicked(inputFieldText);
                return null;
            });
        }
        public static TestMenuItemForm CreateFormWithInputField(string label, string fieldText, string buttonName, Color buttonColor, Func<string, IEnumerator> onClickedAsync)
        {
            return new TestMenuItemForm(label, default(List<string>), fieldText, buttonName, buttonColor, (dropdownText, inputFieldText) =>
            {
                return onClickedAsync(inputFieldText);
            });
        }

        public static TestMenuItemForm CreateFormWithDropdownAndInputField(string label, List<string> dropdownItems, string fieldText, string buttonName, Color buttonColor, Action<string, string> onClicked)
        {
            return new TestMenuItemForm(label, dropdownItems, fieldText, buttonName, buttonColor, (dropdownText, inputFieldText) =>
            {
                onClicked(dropdownText, inputFieldText);
                return null;
            });
        }
        public static TestMenuItemForm CreateFormWithDropdownAndInputField(string label, List<string> dropdownItems, string fieldText, string buttonName, Color buttonColor, Func<string, string, IEnumerator> onClickedAsync)
        {
            // The coroutine already has the constructor's signature, so it is passed through
            // unchanged.
            return new TestMenuItemForm(label, dropdownItems, fieldText, buttonName, buttonColor, onClickedAsync);
        }

        public static TestMenuItemForm CreateFormWithFilterDropdown(string label, List<string> dropdownItems, string buttonName, Color buttonColor, Action<string> onClicked)
        {
            var dropdownForm = new TestMenuItemForm(label, dropdownItems, "filter", buttonName, buttonColor, (dropdownText, inputFieldText) =>
            {
                onClicked(dropdownText);
                return null;
            });

            // Moves the field ahead of its sibling controls in the layout order.
            dropdownForm.InputField.transform.SetAsFirstSibling();
            dropdownForm.InputField.onValueChanged.AddListener(value =>
            {
                // Filters the captured original list, not the previous result, so deleting
                // characters widens the list again. With items Alpha, beta and Gamma, typing "a"
                // keeps all three and "ph" keeps only Alpha. An empty value matches every item,
                // because IndexOf of an empty string returns 0.
                var filteredItems = dropdownItems.Where(item => item.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                dropdownForm.SetDropdownItems(filteredItems);
            });

            return dropdownForm;
        }

        private void SetDropdownItems(List<string> dropdownItems)
        {
            // Replaces every option, then refreshes the caption, which is the text OnButtonClicked
            // sends to the callback.
            Dropdown.ClearOptions();
            Dropdown.AddOptions(dropdownItems);
            Dropdown.RefreshShownValue();
        }

        private IEnumerator OnButtonClicked()
        {
            SoundModule.PlayUISound(UISound.Click);

            // Blocks repeated clicks while the callback runs.
            button.interactable = false;

            if (onClickedAsync != default(Func<string, string, IEnumerator>))
            {
                // Reads the caption and the field text at click time; the caption is read even
                // when the dropdown is hidden.
                yield return onClickedAsync(Dropdown.captionText.text, InputField.text);
            }

            // Unity's equality operator treats a destroyed Button as null, so re-enabling is
            // skipped if the button was destroyed while the callback ran.
            if(button != default(Button))
            { 
                button.interactable = true;
            }
        }
    }
}
