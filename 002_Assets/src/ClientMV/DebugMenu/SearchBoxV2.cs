/*
 * A search popup. Initialize supplies candidate strings and a selection handler, and each text
 * change rebuilds up to MAX_ITEM_COUNT result rows from a prefab. Choosing a row or pressing the
 * close button destroys the popup. The popup registers with GameSystem in Awake and unregisters
 * when destroyed, if GameSystem is still initialized.
 */
using Melvezo;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClientMV.DebugMenu
{
    internal class SearchBoxV2 : MonoBehaviour
    {
        private const int MAX_ITEM_COUNT = 30;

        [SceneObject("./InputField")]
        private InputField inputField;

        [SceneObject("./ScrollView/Viewport/Content")]
        private RectTransform contentTransform;

        [SceneObject("./CloseButton")]
        private Button closeButton;

        [SerializeField]
        private SearchResultContent itemPrefab;

        private List<string> itemTextList = new List<string>();
        /// <summary>
        /// No-op default until Initialize replaces it.
        /// </summary>
        private System.Action<string> onSelectAction = ((string s) => { });

        private void Awake()
        {
            GameSystem.RegisterObject(this);

            // The text is cleared before the listener is added, so no rows are built before
            // Initialize supplies the list.
            this.inputField.text = string.Empty;
            this.inputField.onValueChanged.AddListener(OnInputFieldValueChanged);
            this.closeButton.onClick.AddListener(() => { Destroy(this.gameObject); });
        }

        private void OnDestroy()
        {
            // Unregistering is skipped once GameSystem no longer reports itself initialized.
            if (GameSystem.IsInitialized)
            {
                GameSystem.UnregisterObject(this);
            }
        }

        public void Initialize(List<string> itemTextList_, System.Action<string> onSelectAction_)
        {
            this.itemTextList = itemTextList_;
            this.onSelectAction = onSelectAction_;
            // The destroy delegate is appended after the caller's action, so the multicast runs
            // the caller's handler first and then closes the popup.
            this.onSelectAction += new System.Action<string>((s) => { Destroy(this.gameObject); });
            UpdateItems(this.itemTextList);
            FocusOnTextField();
        }

        private void OnInputFieldValueChanged(string text)
        {
            if (text.IsNullOrEmpty())
            {
                UpdateItems(this.itemTextList);
            }
            else if (text.Any(char.IsUpper))
            {
                UpdateItems(this.itemTextList.Where((candidate) => { return candidate.Contains(text); }).ToList());
            }
            else
            {
                UpdateItems(this.itemTextList.Where((candidate) => { return candidate.ToLower().Contains(text); }).ToList());
            }
        }

        private void UpdateItems(List<string> list)
        {
            this.contentTransform.ClearChildren();

            // Each rebuild destroys the old rows and shows at most MAX_ITEM_COUNT matches, e.g. 45
            // matches show the first 30 in list order.
            for (int i = 0, count = System.Math.Min(list.Count, MAX_ITEM_COUNT);  i < count; ++i)
            {
                var resultContent = Instantiate(itemPrefab, this.contentTransform);
                resultContent.transform.localPosition = Vector3.zero;
                resultContent.transform.localRotation = Quaternion.identity;
                resultContent.transform.localScale = Vector3.one;
                resultContent.SetName(list[i]);
                // Each row holds the combined delegate, so clicking a row both reports its text
                // and destroys the popup.
                resultContent.OnClickCallback = this.onSelectAction;
            }
        }

        private void FocusOnTextField()
        {
            EventSystem.current.SetSelectedGameObject(this.inputField.gameObject);
            this.inputField.OnPointerClick(new PointerEventData(EventSystem.current));
        }
    }
}
