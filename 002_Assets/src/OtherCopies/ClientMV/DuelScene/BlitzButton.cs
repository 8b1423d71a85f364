/*
 * Exposes whether the button found among this object's children accepts clicks; Awake must run
 * before Interactable is read or set.
 */
using ClientMV.Sound;
using ClientMV.UI.Modal;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    public partial class BlitzButton : MonoBehaviour
    {
        public bool Interactable
        {
            get => button.interactable;
            set => button.interactable = value;
        }

        private void Awake()
        {
            button = transform.GetComponentInChildren<Button>();
        }
    }
}
