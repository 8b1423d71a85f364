/*
 * Lays out active RectTransform children in left-to-right rows that wrap when the width runs out,
 * setting each child's localPosition directly. Each finished row is gathered in a list and then
 * shifted for center or right alignment. The group's height can optionally be resized to fit its
 * content. After every pass, a parent MVGridLayoutGroup is told this group's new height, and the
 * parent realigns only when that child is new or its height has changed. A pass runs on Awake and
 * on size, child or animation changes, and is put off by one frame when a canvas layout rebuild is
 * in progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class MVGridLayoutGroup : LayoutGroup
    {
        private enum ChildAlignment
        {
            UpperLeft,
            UpperCenter,
            UpperRight
        }
        
        [SerializeField]
        private Vector2 spacing;

        [SerializeField]
        private ChildAlignment childAlinAlignment;

        [SerializeField]
        [LabelText("정렬 후 세로 길이 조정")]
        private bool updateVerticalFit;

        [SerializeField]
        [LabelText("Active꺼진 객체 제외")]
        private bool excludeDeactivatedObject = true;

        /// <summary>
        /// Last height reported by each nested grid child, used by UpdateAlignByChild to skip a
        /// realign when nothing has changed.
        /// </summary>
        private List<KeyValuePair<GameObject, float>> childList = new List<KeyValuePair<GameObject, float>>();

        protected override void Awake()
        {
            base.Awake();
            SetDirtyOverrided();
        }
        
        public void UpdateAlign()
        {
            float groupWidth = base.rectTransform.rect.width;
            float lineHeight = 0f;
            float contentHeight = 0f;
            // Local x of the content's left edge; for example, width 200, pivot x 0.5 and left
            // padding 10 give -100 + 10 = -90.
            float left = base.rectTransform.rect.width * (0f - base.rectTransform.pivot.x) + (float)base.padding.left;
            // Local y of the content's top edge; for example, height 100, pivot y 0.5 and top
            // padding 5 give 50 - 5 = 45.
            float top = base.rectTransform.rect.height * (1f - base.rectTransform.pivot.y) - (float)base.padding.top;
            float cursorX = left;
            float cursorY = top;
            // Each child is tested with its width plus spacing.x, so adding spacing.x here lets
            // the last child in a row fit without a trailing gap.
            float horizontalRemainingSpace = groupWidth + spacing.x;
            List<RectTransform> list = new List<RectTransform>();
            for (int i = 0; i < base.rectTransform.childCount; i++)
            {
                RectTransform rectTransform = base.rectTransform.GetChild(i) as RectTransform;
                if (!(rectTransform == null) && (!excludeDeactivatedObject || rectTransform.GetActiveSelf()))
                {
                    float width = rectTransform.rect.width;
                    float height = rectTransform.rect.height;
                    // Cursor positions track top-left corners, so these offsets turn a corner
                    // position into the pivot-based localPosition.
                    float pivotOffsetX = width * rectTransform.pivot.x;
                    float pivotOffsetY = height * (1f - rectTransform.pivot.y);
                    // The child does not fit, so it starts a new row at the left edge, one row
                    // height plus spacing.y below the current row.
                    if (width + spacing.x > horizontalRemainingSpace)
                    {
                        rectTransform.transform.localPosition = new Vector3(left + pivotOffsetX, cursorY - lineHeight - spacing.y - pivotOffsetY, rectTransform.transform.localPosition.z);
                        cursorX = left + width + spacing.x;
                        cursorY = cursorY - lineHeight - spacing.y;
                        lineHeight = height;
                        // For example, a first row 40 high followed by a wrap to a row 30 high
                        // with spacing.y 10 gives 40 + 30 + 10 = 80.
                        contentHeight += lineHeight + spacing.y;
                        // This aligns the finished row before the wrapping child joins the list,
                        // so the child starts the next row's list.
                        UpdateLineAlign(list, horizontalRemainingSpace);
                        list.Clear();
                    }
                    else
                    {
                        rectTransform.transform.localPosition = new Vector3(cursorX + pivotOffsetX, cursorY - pivotOffsetY, rectTransform.transform.localPosition.z);
                        cursorX = cursorX + width + spacing.x;
                        lineHeight = Mathf.Max(lineHeight, height);
                        contentHeight = Mathf.Max(contentHeight, height);
                    }

                    // Free width left in the row plus one spacing.x; for example, content width
                    // 180, left -90 and one child of width 50 with spacing 5 give cursorX -35 and
                    // 180 - 55 + 5 = 130.
                    horizontalRemainingSpace = groupWidth - cursorX + left + spacing.x - (float)base.padding.left - (float)base.padding.right;
                    list.Add(rectTransform);
                }
            }
            
            // No wrap follows the last row, so it is aligned here.
            UpdateLineAlign(list, horizontalRemainingSpace);
            list.Clear();

            if (updateVerticalFit)
            {
                UpdateVerticalFit(contentHeight);
            }

            // sizeDelta.y already includes the vertical fit when that option is on, so the parent
            // sees the updated height.
            if (base.transform.parent != null)
            {
                MVGridLayoutGroup parentGrid = base.transform.parent.GetComponent<MVGridLayoutGroup>();
                if (parentGrid != null)
                {
                    parentGrid.UpdateAlignByChild(this.gameObject, this.rectTransform.sizeDelta.y);
                }
            }
        }

        internal void UpdateAlignByChild(GameObject child, float height)
        {
            // If the child is not found, FirstOrDefault returns a default pair whose Key is null.
            KeyValuePair<GameObject, float> kv = childList.FirstOrDefault((KeyValuePair<GameObject, float> x) => x.Key == child);
            //리스트에 없으면 추가한다
            if (kv.Key == null)
            {
                childList.Add(new KeyValuePair<GameObject, float>(child, height));
                UpdateAlign();
            }
            //높이 값이 다르면 업데이트 한다.
            else if (kv.Value != height)
            {
                // IndexOf finds the stored pair by value, and the pair is then replaced with the
                // new height.
                childList[childList.IndexOf(kv)] = new KeyValuePair<GameObject, float>(child, height);
                UpdateAlign();
            }
        }
        
        /// <summary>
        /// Shifts every child of a row right by all of the free width, or by half of it for center
        /// alignment; for example, content width 180 holding two children of width 50 with spacing
        /// 5 leaves 75, so UpperRight moves them 75 and UpperCenter moves them 37.5.
        /// </summary>
        private void UpdateLineAlign(List<RectTransform> list, float horizontalRemainingSpace)
        {
            if (childAlinAlignment == ChildAlignment.UpperLeft)
            {
                return;
            }
            
            foreach (RectTransform rectTransform in list)
            {
                switch (childAlinAlignment)
                {
                    case ChildAlignment.UpperRight:
                        rectTransform.localPosition += new Vector3(horizontalRemainingSpace, 0.0f, 0.0f);
                        break;
                    case ChildAlignment.UpperCenter:
                        rectTransform.localPosition += new Vector3(horizontalRemainingSpace * 0.5f, 0.0f, 0.0f);
                        break;
                }
            }
        }

        private void UpdateVerticalFit(float height)
        {
            // Keeps the width and sets the height to the content height plus the top and bottom
            // padding.
            base.rectTransform.sizeDelta = new Vector2(base.rectTransform.sizeDelta.x, height + (float)base.padding.bottom + (float)base.padding.top);
        }
        
        protected void SetDirtyOverrided()
        {
            // Returns early unless the component is active and enabled, which also keeps
            // StartCoroutine from being called on an inactive object.
            if (!IsActive())
                return;

            // While the canvas is rebuilding layout, the pass is put off to the next frame instead
            // of moving children in the middle of the rebuild.
            if (!CanvasUpdateRegistry.IsRebuildingLayout())
            {
                UpdateAlign();
            }
            else
            {
                StartCoroutine(DelayedSetDirty());
            }
        }

        private IEnumerator DelayedSetDirty()
        {
            yield return null;
            UpdateAlign();
        }
        
        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            SetDirtyOverrided();
        }

        protected override void OnTransformChildrenChanged()
        {
            // A change to the children always puts the pass off by one frame, whether or not a
            // rebuild is running.
            StartCoroutine(DelayedSetDirty());
        }

        protected override void OnDidApplyAnimationProperties()
        {
            SetDirtyOverrided();
        }

        /// <summary>
        /// Left empty: positions come only from UpdateAlign, not from the layout system's vertical
        /// steps.
        /// </summary>
        public override void CalculateLayoutInputVertical()
        {
        }

        /// <summary>
        /// The layout system's horizontal step only schedules a pass for the next frame.
        /// </summary>
        public override void SetLayoutHorizontal()
        {
            StartCoroutine(DelayedSetDirty());
        }

        public override void SetLayoutVertical()
        {
        }
    }
}
