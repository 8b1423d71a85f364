/*
 * Finds the child Button once in Awake and exposes its interactable flag as Interactable, so Awake
 * must run before the property is used.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    public class BlitzButton : MonoBehaviour
    {
        private Button button;

        public bool Interactable
        {
            get { return button.interactable; }
            set { button.interactable = value; }
        }

        private void Awake()
        {
            button = transform.GetComponentInChildren<Button>();
        }
    }
}
