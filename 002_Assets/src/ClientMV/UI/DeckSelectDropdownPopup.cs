/*
 * Drop-down popup placed near a screen position that lists decks as DeckSelectItem children, with
 * optional create-new-deck and config buttons below them. Initialize stores the editor and button
 * flags and builds the items. It then sets the frame pivot so the list opens down or up depending
 * on which half of the screen the start point is in, positions the frame, and reveals the popup a
 * frame later through a coroutine. Picking an item dispatches SelectDeck when buttons are in use,
 * or DeckModule.ChangeCurrentDeck otherwise, then closes the popup. UpdateData messages rebuild
 * the items.
 */
using System.Collections;
using System.Collections.Generic;
using ClientMV.DeckEditor;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using EvtaRel;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;
using DeckType = ClientMV.DeckEditor.DeckType;

namespace ClientMV.UI
{
    public class DeckSelectDropdownPopup : BasePopup
    {
        [SerializeField]
        private int margin = 30;
        [SerializeField]
        private int offsetY = 100;
        [SceneObject("./")]
        private CanvasGroup canvasGroup;
        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;
        [SceneObject("./Frame")]
        private RectTransform frame;
        [SceneObject("./Contents")]
        private Transform contents;
        [SceneObject("./ButtonGroup")]
        private GameObject buttonGruop;
        [SceneObject("./Button_CreateNewDeck")]
        private Button createNewDeckButton;
        [SceneObject("./Button_Config")]
        private Button configButton;

        private bool isDeckEiditor;
        private bool useButton;

        protected override void Awake()
        {
            base.Awake();

            this.bgTrigger.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, this.bgTrigger.gameObject);
                this.Close();
            });

            this.createNewDeckButton.onClick.AddListener(() =>
            {
                new CreateNewDeck().Dispatch();
                SoundModule.PlayUISound(UISound.Click, this.createNewDeckButton.gameObject);
                this.Close();
            });

            this.configButton.onClick.AddListener(() =>
            {
                // The dropdown closes quickly before the detail popup is requested, so the two do
                // not overlap.
                this.QuickClose();
                new ModalModule.OpenDeckSelectDetailPopup().Dispatch();
                SoundModule.PlayUISound(UISound.Click, this.configButton.gameObject);
            });
        }

        public void Initialize(List<DeckInfo> deckInfoList, int currentDeckIndex, bool isDeckEiditor, bool useButton, Vector3 startPosition, Rect rect)
        {
            // Both flags must be set before SetData, which reads them to filter the decks and to
            // show the buttons.
            this.isDeckEiditor = isDeckEiditor;
            this.useButton = useButton;
            this.canvasGroup.alpha = 0;
            this.gameObject.SetActive(true);
            this.SetData(deckInfoList, currentDeckIndex);
            // If the start point is above the middle of the screen, the pivot is at the top and
            // the frame hangs downward; otherwise it grows upward. Example: height 1080, start y
            // 700 > 540 gives pivot 1. The pivot must be set before GetAdjustedScreenPosition,
            // which reads it.
            this.frame.pivot = new Vector2(0.5f, startPosition.y > (Screen.height * 0.5f) ? 1 : 0 );
            this.frame.localPosition = this.GetAdjustedScreenPosition(startPosition, rect);
            Chore.Execute(this.IOpen());
        }

        [Melvezo.Handler]
        private void Handler(UpdateData msg)
        {
            this.SetData(msg.DeckInfoList, msg.CurrentDeckIndex);
        }

        private IEnumerator IOpen()
        {
            // Waits one frame and then for WaitFor.OnDisplaying before making the popup visible
            // and opening it.
            yield return null;
            yield return WaitFor.OnDisplaying();
            this.canvasGroup.alpha = 1;
            this.Open();
        }

        private void SetData(List<DeckInfo> deckInfoList, int currentDeckIndex)
        {
            this.buttonGruop.transform.SetParent(this.transform);
            this.contents.ClearChildren();
            DeckSelectItem prefab = BundleResources.Load<DeckSelectItem>(UIPrefabPath.DeckSelectItem);

            for (int i = 0; i < deckInfoList.Count; i++)
            {
                DeckInfo deckInfo = deckInfoList[i];
                // Outside the deck editor, decks that are not valid for DeckType.Default are
                // skipped. The index i still counts every deck, so the item indices keep their
                // positions in the full list.
                if (!DeckValidHelper.IsValid(deckInfo.Cards, DeckType.Default) && !isDeckEiditor)
                {
                    continue;
                }

                DeckSelectItem item = GameObject.Instantiate(prefab, this.contents);
                item.SetData(deckInfo, i, i == currentDeckIndex, this.isDeckEiditor, this.OnSelectItem, this.Close);
            }

            this.buttonGruop.SetActive(this.useButton);
            this.buttonGruop.transform.SetParent(this.contents);
        }

        private Vector3 GetAdjustedScreenPosition(Vector3 position, Rect rect)
        {
            // Frame size scaled by the pivot, so with pivot x 0.5 size.x is half the frame width.
            // Example: width 400 gives 200. Only size.x is used.
            Vector3 size = Vector3.Scale(this.frame.rect.size, this.frame.pivot);
            Rect safeArea = this.transform.root.GetComponentInChildren<Canvas>().GetComponent<RectTransform>().rect;
            // Turns screen pixels into canvas units. Example: canvas width 1920 and Screen.width
            // 960 give a scale of 2.
            float scale = (safeArea.width / Screen.width);
            Vector3 adjustedPoint = position * scale;
            // Keeps the whole frame at least margin units inside both edges, then moves the origin
            // to the canvas centre. Example: width 1920, margin 30, size.x 200 clamps to [230,
            // 1690]; a point at 100 becomes 230, then 230 - 960 = -730.
            float x = Mathf.Clamp(adjustedPoint.x, this.margin + size.x, safeArea.width - this.margin - size.x) - safeArea.width * 0.5f;
            // Y is shifted the same way and then moved past the anchor rect by OffsetY.
            float y = adjustedPoint.y - (safeArea.height * 0.5f) + this.OffsetY(this.frame.pivot.y, rect);
            return new(x, y);
        }

        private float OffsetY(float pivot, Rect rect)
        {
            // With the top pivot (opening down), the frame sits offsetY below rect.y. Otherwise it
            // sits offsetY above the rect's top edge. Example: offsetY 100, rect.y -40, height 80
            // gives -140 or 140.
            if (pivot == 1)
            {
                return rect.y - this.offsetY;
            }
            return rect.y + this.offsetY + rect.height;
        }

        private void OnSelectItem(int index)
        {
            if (this.useButton)
            {
                new SelectDeck()
                {
                    Index = index,
                }.Dispatch();
            }
            else
            {
                new DeckModule.ChangeCurrentDeck()
                {
                    Index = index,
                }.Dispatch();
            }

            this.Close();
        }

        public class UpdateData : MessageBase
        {
            public List<DeckInfo> DeckInfoList;
            public int CurrentDeckIndex;
        }

        public class CreateNewDeck : MessageBase
        { }

        /// <summary>
        /// Index is the deck's position in the full list, even when some decks were skipped from
        /// the display.
        /// </summary>
        public class SelectDeck : MessageBase
        {
            public int Index;
        }
    }
}
