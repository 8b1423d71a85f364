/*
 * Builds a test-menu button from a prefab, colors and labels it, and binds either a plain action
 * or a coroutine action to clicks. The static CreateButtonObject methods construct an item and
 * return only its GameObject. Clicks run OnButtonClicked through Melvezo.Chore.Execute, and the
 * button stays disabled until the action finishes.
 */
using System;
using System.Collections;
using ClientMV.Sound;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ClientMV.UI.Modal.TestMenu
{
    public class TestMenuItem
    {
        protected string Name;
        protected Color ButtonColor;
        protected Action OnClicked;
        protected Func<IEnumerator> OnClickedAsync;

        public GameObject GameObject;

        /// <summary>
        /// This constructor skips Initialize, so GameObject stays null until a subclass sets it up.
        /// </summary>
        protected TestMenuItem()
        {
        }

        protected TestMenuItem(string name, Color buttonColor, Action onClicked)
        {
            Name = name;
            ButtonColor = buttonColor;
            OnClicked = onClicked;
            Initialize();
        }

        protected TestMenuItem(string name, Color buttonColor, Func<IEnumerator> onClickedAsync)
        {
            Name = name;
            ButtonColor = buttonColor;
            OnClickedAsync = onClickedAsync;
            Initialize();
        }

        protected void Initialize()
        {
            // The prefab is loaded and a new instance is created for every item.
            var buttonPrefab = BundleResources.Load<GameObject>("Prefabs/UI/TestMenuButton");
            GameObject = Object.Instantiate(buttonPrefab);

            var image = GameObject.GetComponent<Image>();
            var button = GameObject.GetComponent<Button>();
            var text = GameObject.GetComponentInChildren<Text>();

            image.color = ButtonColor;
            // The click passes the coroutine method OnButtonClicked to Chore.Execute rather than
            // calling the action directly.
            button.onClick.AddListener(() => { Melvezo.Chore.Execute(OnButtonClicked);});
            text.text = Name;
        }

        public static GameObject CreateButtonObject(string name, Color buttonColor, Action onClicked)
        {
            return new TestMenuItem(name, buttonColor, onClicked).GameObject;
        }

        public static GameObject CreateButtonObject(string name, Color buttonColor, Func<IEnumerator> onClickedAsync)
        {
            return new TestMenuItem(name, buttonColor, onClickedAsync).GameObject;
        }

        private IEnumerator OnButtonClicked()
        {
            SoundModule.PlayUISound(UISound.Click, null);
            // Disabling the Button blocks repeat clicks while the action runs.
            GameObject.GetComponent<Button>().enabled = false;
            // Each constructor sets only one of the two actions; if both are set, the plain action
            // runs first and the coroutine runs after it.
            if (OnClicked != null)
            {
                OnClicked();
            }

            if (OnClickedAsync != null)
            {
                yield return OnClickedAsync();
            }
            // The button is enabled again only after the coroutine action has finished.
            GameObject.GetComponent<Button>().enabled = true;
        }
    }
}
