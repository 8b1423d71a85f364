/*
 * Pop-up list for picking one string from a list, filtered as the user types. Initialize stores
 * the candidates and a selection callback, shows up to MAX_ITEM_COUNT entries and focuses the
 * input field. Each keystroke rebuilds the visible entries. Picking an entry runs the callback and
 * then destroys the pop-up, and the close button destroys it too.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Melvezo;
using System.Collections.Generic;
using System.Linq;

namespace ClientMV.DebugMenu
{
    partial class SearchBoxV2 : MonoBehaviour
    {
        MessageReceiver gyroSystemMessageReceiver;
        private void Awake()
        {
            GameSystem.RegisterObject(this, gyroSystemMessageReceiver);
            inputField.text = "";
            inputField.onValueChanged.AddListener(OnInputFieldValueChanged);
            closeButton.onClick.AddListener(() => Destroy(gameObject));
        }

        private void OnDestroy()
        {
            // Unregistering is skipped once GameSystem reports it is no longer initialized.
            if (GameSystem.IsInitialized)
            { 
                GameSystem.UnregisterObject(this, gyroSystemMessageReceiver);
            }
        }

        public void Initialize(List<string> itemTextList_, Action<string> onSelectAction_)
        {
            itemTextList = itemTextList_;
            onSelectAction = onSelectAction_;
            // The destroy handler is appended after the caller's action, so a selection runs the
            // caller's action first and then removes the pop-up.
            onSelectAction += (string s) => Destroy(gameObject);
            UpdateItems(itemTextList);
            FocusOnTextField();
        }

        private void OnInputFieldValueChanged(string text)
        {
            if (text.IsNullOrEmpty()) // 빈 스트링을 입력하면
            {
                UpdateItems(itemTextList);
                return;
            }
            // Any uppercase letter in the query makes the match case-sensitive; otherwise
            // candidates are lowercased before matching. So "fire" matches "Fireball", but "Fire"
            // does not match "fireball".
            if (text.Any(Char.IsUpper))
            {
                UpdateItems(itemTextList.Where(candidate => candidate.Contains(text)).ToList());
            }
            else
            {
                UpdateItems(itemTextList.Where(candidate => candidate.ToLower().Contains(text)).ToList());
            }
        }

        private void UpdateItems(List<string> list)
        {
            // Old entries are cleared on each call, and only the first MAX_ITEM_COUNT matches are
            // built.
            contentTransform.ClearChildren();
            for (var i = 0; i < list.Count && i < Math.Min(list.Count, MAX_ITEM_COUNT); ++i)
            {
                var content = Instantiate(itemPrefab, contentTransform);

                content.transform.localPosition = Vector3.zero;
                content.transform.localRotation = Quaternion.identity;
                content.transform.localScale = Vector3.one;

                content.SetName(list[i]);
                // Every entry shares the same multicast callback, so a click passes that entry's
                // text to the caller's action and then destroys the pop-up.
                content.OnClickCallback = onSelectAction;
            }
        }
        private void FocusOnTextField()
        {
            // select the
            EventSystem.current.SetSelectedGameObject(inputField.gameObject, null);
            // simulate the pointerclick
            inputField.OnPointerClick(new PointerEventData(EventSystem.current));
        }
    }
}
