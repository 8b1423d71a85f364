/*
 * Base for the layout groups: subclasses override UpdateChildAlign, and UpdateAlign runs it and
 * then reports this object's sizeDelta height to an MVLayoutGroup on the parent. It refreshes on
 * Awake, size changes and animated properties, either at once or one frame later while the canvas
 * is rebuilding layout. A change of children always refreshes it one frame later. Its own layout
 * pass overrides do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.MVLayoutGroup {
public class MVLayoutGroup : LayoutGroup {
    /// <summary>
    /// Last height each child GameObject reported; a parent re-arranges only for a new child or a
    /// changed height, which ends the parent/child exchange once heights settle.
    /// </summary>
    private List<KeyValuePair<GameObject, float>> childList = new List<KeyValuePair<GameObject, float>>();

    protected override void Awake () {
        base.Awake();
        SetDirtyOverrided();
    }

    public void UpdateAlign () {
        UpdateChildAlign();
        UpdateParentLayoutGroup();
    }

    //라인에 따른 정렬은 grid에서만 가능함
    protected virtual void UpdateChildAlign () {}

    /// <summary>
    /// 부모에 대한 갱신 처리를 따로 해야함
    /// </summary>
    private void UpdateParentLayoutGroup () {
        if (transform.parent != null) {
            var parentGridLayout = transform.parent.GetComponent<MVLayoutGroup>();
            if (parentGridLayout != null) parentGridLayout.UpdateAlignByChild(gameObject, rectTransform.sizeDelta.y);
        }
    }

    private void UpdateAlignByChild (GameObject child, float height) {
        //리스트에 이미 들어가있으면 갱신할 필요 없음
        var pair = childList.FirstOrDefault(x => x.Key == child);
        // A default pair has a null Key, so this branch means the child has not reported before.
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

    private void SetDirtyOverrided () {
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

    public override void CalculateLayoutInputVertical () {
    }

    public override void SetLayoutHorizontal () {
    }

    public override void SetLayoutVertical () {
    }

    protected override void OnRectTransformDimensionsChange () {
        base.OnRectTransformDimensionsChange();
        SetDirtyOverrided();
    }

    /// <summary>
    /// This is deferred one frame, so the new set of children is arranged on the next frame.
    /// </summary>
    protected override void OnTransformChildrenChanged () {
        StartCoroutine(DelayedSetDirty());
    }

    protected override void OnDidApplyAnimationProperties () {
        SetDirtyOverrided();
    }
}
}
