/*
 * Carousel that lets one target transform be dragged sideways to step through count pages, and can
 * also advance pages on a timer. A drag moves the target with the pointer. A release past
 * swipe_validRange animates it out, hands the new index to onSetData so the caller can swap
 * contents, brings it back in from the other side and then reports onComplete. A shorter release
 * springs back to center. Index changes wrap at both ends. The auto-slide chore restarts after
 * each swipe or reset, and stops while dragging or when the object is disabled or destroyed.
 * Initialize must be called before any of this works.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using ClientMV;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine.EventSystems;
using Melvezo;
using ClientMV.UI;

public class SwipeViewer : MVUIPartBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public class SwipeEvent : UnityEvent<int> { };

    [SerializeField, LabelText("Center")]
    float centerPositionX;
    [Title("Card Position")]
    [SerializeField, LabelText("Left")]
    float leftPositionX = -1200f;
    [SerializeField, LabelText("Right")]
    float rightPositionx = 1200f;

    [Title("Swipe")]
    [SerializeField, LabelText("Duration")]
    float swipe_duration = 0.2f;
    [SerializeField, LabelText("InEase")]
    Ease swipe_inEase = Ease.OutExpo;
    [SerializeField, LabelText("OutEase")]
    Ease swipe_outEase = Ease.InOutCubic;
    [SerializeField, LabelText("ValidRange")]
    float swipe_validRange = 150f;

    [Title("Slide")]
    [SerializeField, LabelText("Duration")]
    float slide_duration = 0.4f;
    [SerializeField, LabelText("InOutDelay")]
    float slide_inOutDelay = 0.25f;
    [SerializeField, LabelText("InEase")]
    Ease slide_inEase = Ease.OutExpo;
    [SerializeField, LabelText("OutEase")]
    Ease slide_outEase = Ease.InExpo;
    [SerializeField, LabelText("LoopTime")]
    float slide_loopTime = 5f;

    [Title("Option")]
    [SerializeField, LabelText("UseAutoSlide")]
    bool useAutoSlide = true;
    [SerializeField, LabelText("UseCycle")]
    bool useCycle = true;

    Vector3 targetStartPos;
    Vector2 mousePos;
    Vector2 screenSize;
    Chore autoSlideChore;

    int index;
    int maxCount;

    Transform target;

    CanvasGroup canvasGroup;

    SwipeEvent onSetData = new SwipeEvent();
    SwipeEvent onComplete = new SwipeEvent();

    protected override void Awake()
    {
        base.Awake();

        RectTransform rect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        // Canvas units per camera pixel, used to turn pointer pixel positions into the target's
        // local units; a 1080-wide canvas on a 540-pixel-wide camera gives 2.
        screenSize = new Vector2(rect.rect.width / Camera.main.pixelWidth, rect.rect.height / Camera.main.pixelHeight);

        autoSlideChore = Chore.Create(AutoSlideChore);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        target = null;

        StopAutoSlide();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        target = null;

        StopAutoSlide();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (target == null)
            return;

        targetStartPos = target.localPosition;
        // The press position is the reference, so the offset is measured from where the pointer
        // went down.
        mousePos = new Vector2(eventData.pressPosition.x * screenSize.x, eventData.pressPosition.y * screenSize.y);

        StopAutoSlide();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (target == null)
            return;

        // Only horizontal pointer movement is applied; the target's Y is kept.
        Vector2 pos = new Vector2(eventData.position.x * screenSize.x, eventData.position.y * screenSize.y) - mousePos;
        target.localPosition = target.localPosition.OverrideX(targetStartPos.x + pos.x);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (target == null)
            return;

        float offsetX = target.localPosition.x - targetStartPos.x;

        // Example with swipe_validRange 150: an offset of -200 moves to the next index, +200 to
        // the previous index, and -100 springs back to center.
        if (Mathf.Abs(offsetX) >= swipe_validRange)
        {
            Move(offsetX <= 0, swipe_duration, swipe_outEase, swipe_inEase);
            PlayAutoSlide();
        }
        else
        {
            ResetPosition();
        }
    }

    public void Initialize(Transform target, int startIndex, int count, UnityAction<int> onSetData, UnityAction<int> onComplete = null)
    {
        index = startIndex;
        // maxCount is the last valid index; a count of 3 gives 2.
        maxCount = count - 1;

        this.target = target;
        if (onSetData != null)
            this.onSetData.AddListener(onSetData);
        if (onComplete != null)
            this.onComplete.AddListener(onComplete);

        // A CanvasGroup is added if missing, so the tweens can fade the whole target.
        canvasGroup = target.GetOrAddComponent<CanvasGroup>();

        target.localPosition = target.localPosition.OverrideX(centerPositionX);
        canvasGroup.alpha = 1f;

        PlayAutoSlide();
    }

    /// <summary>
    /// Dragging left advances the index, exits toward leftPositionX and enters from rightPositionx;
    /// dragging right does the reverse. Example with a count of 3: moving left from index 2 wraps
    /// to 0, and moving right from 0 wraps to 2.
    /// </summary>
    void Move(bool isLeft, float duration, Ease outEase, Ease inEase)
    {
        if (isLeft)
        {
            index += 1;

            if (index > maxCount)
                index = 0;

            SetTween(index, leftPositionX, rightPositionx, duration, outEase, inEase);
        }
        else
        {
            index -= 1;

            if (index < 0)
                index = maxCount;

            SetTween(index, rightPositionx, leftPositionX, duration, outEase, inEase);
        }
    }

    public void ResetPosition()
    {
        // The sequence registered under this object's hash code is killed first, so a reset does
        // not compete with a swipe that is still running.
        ActiveTweenPool.Instance.Kill(this.GetHashCode());

        var sequence = DOTween.Sequence();

        sequence.Append(target.DOLocalMoveX(centerPositionX, slide_duration, false).SetEase(slide_inEase));
        sequence.Play();

        ActiveTweenPool.Instance.Add(this.GetHashCode(), sequence);

        PlayAutoSlide();
    }

    /// <summary>
    /// ease_1 slides out and fades alpha to 0, then gives onSetData the new index. ease_2 starts by
    /// jumping to inPos, slides to center and fades back to 1, then gives onComplete the index.
    /// SetDelay is called on the outer sequence that Append returns.
    /// </summary>
    void SetTween(int index, float outPos, float inPos, float duration, Ease outEase, Ease inEase)
    {
        ActiveTweenPool.Instance.Kill(this.GetHashCode());

        var ease_1 = DOTween.Sequence();
        ease_1.Append(target.DOLocalMoveX(outPos, duration, false).SetEase(outEase));
        ease_1.Join(DOTween.To(() => canvasGroup.alpha, (a) => { canvasGroup.alpha = a; }, 0, duration).SetEase(outEase));
        ease_1.OnComplete(() =>
        {
            this.onSetData.Invoke(index);
        });

        var ease_2 = DOTween.Sequence();
        ease_2.OnStart(() =>
        {
            target.localPosition = target.localPosition.OverrideX(inPos);
        });
        ease_2.Append(target.DOLocalMoveX(centerPositionX, duration, false).SetEase(inEase));
        ease_2.Join(DOTween.To(() => canvasGroup.alpha, (a) => { canvasGroup.alpha = a; }, 1, duration).SetEase(inEase));
        ease_2.OnComplete(() =>
        {
            this.onComplete.Invoke(index);
        });

        var sequence = DOTween.Sequence();
        sequence.Append(ease_1);
        sequence.Append(ease_2).SetDelay(slide_inOutDelay);
        sequence.Play();

        ActiveTweenPool.Instance.Add(this.GetHashCode(), sequence);
    }

    /// <summary>
    /// Cancelling before Execute restarts the wait, so the next automatic move comes a full
    /// slide_loopTime after the latest swipe or reset.
    /// </summary>
    void PlayAutoSlide()
    {
        if (!useAutoSlide)
            return;

        if (this.autoSlideChore != null)
            this.autoSlideChore.Cancel();

        this.autoSlideChore.Execute();
    }

    void StopAutoSlide()
    {
        if (this.autoSlideChore != null)
            this.autoSlideChore.Cancel();
    }

    /// <summary>
    /// Runs until cancelled; each round waits slide_loopTime and then advances one page using the
    /// slide timings and eases.
    /// </summary>
    IEnumerator AutoSlideChore()
    {
        while (true)
        {
            yield return WaitFor.Seconds(this.slide_loopTime);
            this.Move(true, this.slide_duration, this.slide_outEase, this.slide_inEase);
        }
    }
}
