/*
 * Lays out child RectTransforms left to right in rows, wraps to a new row when the next child
 * would not fit the width, and then shifts each finished row by its leftover width for centre or
 * right alignment. Layout runs at once, or one frame later through a coroutine while the canvas is
 * rebuilding layout. It is triggered from Awake, size changes, child changes, animated properties
 * and layout passes. Once its own height is fitted, it reports its new sizeDelta height to a
 * parent of the same type, and that parent re-lays itself out only if the reported height is new
 * or changed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
namespace ClientMV.UI {
/// <summary>
/// Content의 사이즈 갱신 문제 발생으로 인한 수정본이니 필요할 경우 제어하여 사용해주손
/// </summary>
public class MVGridLayoutGroup_old : LayoutGroup {
    /// <summary>
    /// Only upper alignments exist, so rows always start at the top padding, and UpperLeft leaves
    /// rows unshifted.
    /// </summary>
    private enum ChildAlignment {
        UpperLeft,
        UpperCenter,
        UpperRight,
    }

    [SerializeField] private Vector2 spacing;
    [SerializeField] private ChildAlignment childAlinAlignment;
    [SerializeField, LabelText("정렬 후 세로 길이 조정")]
    private bool updateVerticalFit;
    [SerializeField, LabelText("Active꺼진 객체 제외")]
    private bool excludeDeactivatedObject = true;

    /// <summary>
    /// Holds the last height each nested layout child reported, keyed by GameObject, so a parent
    /// re-lays out only when that height changes and the child and parent stop triggering each
    /// other.
    /// </summary>
    private List<KeyValuePair<GameObject, float>> childList = new List<KeyValuePair<GameObject, float>>();


    protected override void Awake () {
        base.Awake();
        SetDirtyOverrided();
    }
    public void UpdateAlign () {
        float parentWidth = rectTransform.rect.width;
        float lineHeight = 0;
        float totalHeight = 0;

        //패딩으로 인한 간격 제어
        float baseX = parentWidth * -rectTransform.pivot.x + padding.left;
        // baseX and baseY are the inner top-left corner in local space: the left edge lies width
        // times -pivot.x from the pivot, the top edge lies height times (1 - pivot.y) above it,
        // and padding moves both inward.
        float baseY = rectTransform.rect.height * (1 - rectTransform.pivot.y) - padding.top;
        float x = baseX;
        float y = baseY;
        float remainingSpace = parentWidth + spacing.x;

        List<RectTransform> lineRectTransforms = new List<RectTransform>();
        for (int i = 0; i < rectTransform.childCount; i++) {
            var child = rectTransform.GetChild(i) as RectTransform;
            if (child == null) continue;
            if (excludeDeactivatedObject && !child.GetActiveSelf()) continue;

            var childWidth = child.rect.width;
            var childHeight = child.rect.height;
            var leftSpace = childWidth * child.pivot.x;
            var upperSpace = childHeight * (1 - child.pivot.y);

            // Wrap test: the child plus its spacing must fit the room left on the row. With width
            // 100, no padding, spacing 10 and 40-wide children, the room goes 110, 60, 10, so the
            // third child wraps.
            if (childWidth + spacing.x > remainingSpace) {
                //넘어감
                child.transform.localPosition = new Vector3(baseX + leftSpace, y - lineHeight - spacing.y - upperSpace, child.transform.localPosition.z);

                x = baseX + childWidth + spacing.x;
                y = y - lineHeight - spacing.y;
                lineHeight = childHeight;
                totalHeight += lineHeight + spacing.y;
                // remainingSpace still holds the previous row's leftover here, because it is
                // recomputed only after this branch, so the finished row is aligned before its
                // list is cleared.
                UpdateLineAlign(lineRectTransforms, remainingSpace);
                lineRectTransforms.Clear();
            } else {
                child.transform.localPosition = new Vector3(x + leftSpace, y - upperSpace, child.transform.localPosition.z);

                x = x + childWidth + spacing.x;
                lineHeight = Mathf.Max(lineHeight, childHeight);
                totalHeight = Mathf.Max(totalHeight, childHeight);
            }

            // This is the room left after this child; adding spacing.x offsets the trailing
            // spacing already counted in x.
            remainingSpace = parentWidth - x + baseX + spacing.x - padding.left - padding.right;
            lineRectTransforms.Add(child);
        }
        // No wrap closes the last row, so it is aligned here.
        UpdateLineAlign(lineRectTransforms, remainingSpace);
        lineRectTransforms.Clear();

        if (updateVerticalFit) UpdateVerticalFit(totalHeight);

        if (transform.parent != null) {
            var parentGridLayout = transform.parent.GetComponent<MVGridLayoutGroup_old>();
            if (parentGridLayout != null) parentGridLayout.UpdateAlignByChild(gameObject, rectTransform.sizeDelta.y);
        }
    }

    //부모에 대한 갱신 처리를 따로 해야함
    internal void UpdateAlignByChild (GameObject child, float height) {
        //리스트에 이미 들어가있으면 갱신할 필요 없음
        var pair = childList.FirstOrDefault(x => x.Key == child);
        // FirstOrDefault returns a default pair with a null Key when the child is unknown, so a
        // null Key marks a first report.
        if (pair.Key == null) {
            childList.Add(new KeyValuePair<GameObject, float>(child, height));
            UpdateAlign();
        }
        //리스트 안에 객체는 object가 일치하지만 크기가 다르면 
        else if (pair.Value != height) {
            //해당 child만 수정해줌
            childList[childList.IndexOf(pair)] = new KeyValuePair<GameObject, float>(child, height);
            UpdateAlign();
        }
    }

    /// <summary>
    /// 라인별 여백 정렬
    /// </summary>
    /// <param name="list">정렬할 오브젝트</param>
    /// <param name="horizontalRemainingSpace">가로 여백</param>
    private void UpdateLineAlign (List<RectTransform> list, float horizontalRemainingSpace) {
        // UpperRight moves every child of the row by the whole leftover width and UpperCenter by
        // half of it; a leftover of 10 shifts each child by 10 or by 5.
        if (childAlinAlignment != ChildAlignment.UpperLeft) {
            foreach (var rectTransform in list) {
                switch (childAlinAlignment) {
                    case ChildAlignment.UpperRight: {
                        rectTransform.localPosition += new Vector3(horizontalRemainingSpace, 0f);
                        break;
                    }
                    case ChildAlignment.UpperCenter: {
                        rectTransform.localPosition += new Vector3(horizontalRemainingSpace * 0.5f, 0f);
                        break;
                    }
                }
            }
        }
    }

    private void UpdateVerticalFit (float height) {
        rectTransform.sizeDelta = new Vector2(this.rectTransform.sizeDelta.x,
                                              height + padding.bottom + padding.top);
    }

    protected void SetDirtyOverrided () {
        //갱신중에는 갱신을 할 수 없으니 다음프레임에 갱신
        if (!IsActive()) {
            return;
        }

        if (!CanvasUpdateRegistry.IsRebuildingLayout()) {
            UpdateAlign();
        } else {
            StartCoroutine(DelayedSetDirty());
        }
    }

    private IEnumerator DelayedSetDirty () {
        yield return null;
        UpdateAlign();
    }
    protected override void OnRectTransformDimensionsChange () {
        base.OnRectTransformDimensionsChange();
        SetDirtyOverrided();
    }

    /// <summary>
    /// This is always deferred one frame, so added or removed children are laid out on the next
    /// frame.
    /// </summary>
    protected override void OnTransformChildrenChanged () {
        StartCoroutine(DelayedSetDirty());
    }

    protected override void OnDidApplyAnimationProperties () {
        SetDirtyOverrided();
    }

    public override void CalculateLayoutInputVertical () {
        // do nothing is okay
    }

    /// <summary>
    /// Each layout pass schedules one deferred re-layout instead of arranging during the rebuild,
    /// and the vertical layout overrides do nothing.
    /// </summary>
    public override void SetLayoutHorizontal () {
        StartCoroutine(DelayedSetDirty());
    }

    public override void SetLayoutVertical () {
    }
}
}
