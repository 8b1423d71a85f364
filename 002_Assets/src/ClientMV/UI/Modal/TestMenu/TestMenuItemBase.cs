/*
 * Builds the rows of a test menu: spacers, buttons and text labels. Each row is created through a
 * static factory and exposes the GameObject it made through the shared GameObject field. Buttons
 * and labels are instantiated from prefabs loaded with BundleResources, while spacers are empty
 * RectTransforms. A button click plays a sound and disables the button while its handler runs
 * through Chore.Execute, then enables it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ClientMV.Sound;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Modal.TestMenu
{
	public abstract class TestMenuItemBase
	{
		public GameObject										GameObject;
	}

    // 구분자
    public class TestMenuItemSeparator : TestMenuItemBase
    {
        protected TestMenuItemSeparator(float height)
        {
            GameObject = new GameObject("TestMenuItemSeparator");
            // Only the height sets the spacing. The width is a fixed 10, and the default height is
            // also 10.
            GameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(10.0f, height);
        }

        public static TestMenuItemSeparator CreateSeparator(float height = 10.0f)
        {
            return new TestMenuItemSeparator(height);
        }
    }

    // 버튼
    public class TestMenuItemButton : TestMenuItemBase
    {
        readonly Button                     button;
        readonly Func<IEnumerator>          onClickedAsync;

        TestMenuItemButton(string name, Color buttonColor, bool isPopup, Func<IEnumerator> onClickedAsync)
        {
            // 인스턴스 생성 및 초기화
            GameObject menuItemPrefab = BundleResources.Load<GameObject>("Prefabs/UI/TestMenuItemButton");
            GameObject = UnityEngine.Object.Instantiate(menuItemPrefab);
            GameObject.name = "TestMenuButton";
            Image image = GameObject.GetComponent<Image>();
            button = GameObject.GetComponent<Button>();
            // The prefab must hold at least two Text components. The first one found becomes the
            // label, and the second is the marker shown only on popup buttons.
            Text[] texts = GameObject.GetComponentsInChildren<Text>();
            Text labelText = texts[0];
            Text popupLabelText = texts[1];
            image.color = buttonColor;

            button.onClick.AddListener(() => { Chore.Execute(OnButtonClicked); });

            labelText.text = name;
            popupLabelText.SetActive(isPopup);
            this.onClickedAsync = onClickedAsync;
        }

        public static TestMenuItemButton CreateButton(string name, Color buttonColor, Action onClicked)
        {
            // The Action is wrapped in a coroutine factory that runs it at once and returns null,
            // so OnButtonClicked yields null after the handler. CreatePopupButton differs only in
            // showing the popup marker.
            return new TestMenuItemButton(name, buttonColor, false, () =>
            {
                onClicked();
                return null;
            });
        }

        public static TestMenuItemButton CreatePopupButton(string name, Color buttonColor, Action onClicked)
        {
            return new TestMenuItemButton(name, buttonColor, true, () =>
            {
                onClicked();
                return null;
            });
        }

        IEnumerator OnButtonClicked()
        {
            SoundModule.PlayUISound(UISound.Click);
            // Disabling the button first blocks repeated clicks until the handler has finished.
            button.interactable = false;
            if (onClickedAsync != null)
            {
                yield return onClickedAsync();
            }

            // Unity's null check is true once the button has been destroyed, for example if the
            // handler tore down the menu, and in that case the button is left alone.
            if (button != null)
            {
                button.interactable = true;
            }
        }
    }

    // 라벨
    public class TestMenuItemText : TestMenuItemBase
    {
        readonly Text label;

        TestMenuItemText(string text)
        {
            // 인스턴스 생성 및 초기화
            GameObject menuItemPrefab = BundleResources.Load<GameObject>("Prefabs/UI/TestMenuItemText");
            GameObject = UnityEngine.Object.Instantiate(menuItemPrefab);
            GameObject.name = "TestMenuText";
            label = GameObject.GetComponent<Text>();
            label.text = text;
        }

        public static TestMenuItemText CreateText(string text)
        {
            return new TestMenuItemText(text);
        }

        /// <summary>
        /// Only the label text changes; the same GameObject is kept.
        /// </summary>
        public void SetText(string text)
        {
            label.text = text;
        }
    }
}
