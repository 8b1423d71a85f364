/*
 * Shows a positioned tooltip whose text is either fixed or a countdown. Initialize stores the text
 * and an optional deadline, places the popup inside the canvas and lets a background tap call
 * Hide; Show plays the open animation. When a deadline is given, Update rewrites the text each
 * frame from the time left and calls Hide once the deadline has passed.
 */
using System;
using DG.Tweening;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Localization;

namespace ClientMV.UI.Modal
{
    /// <summary>
    /// Tooltip 정보 팝업
    /// </summary>
    public class TooltipInfoPopup : MVUIPartBehaviour
    {
        [SceneObject("./")] private PopupUIAnimation popupUIAnimation;
        [SceneObject("./Popup")] private GameObject popup;
        [SceneObject("./BackgroundHitBox")] private BackgroundTrigger bg;
        [SceneObject("./InfoDescription")] private Text infoDescriptionText;
        [SerializeField] private int margin = 30;
        [SerializeField] private int offsetY = 100;
        private string comment;
        private DateTime? nextDay;

        public void Initialize(string comment, DateTime? nextDay, Vector3 position)
        {
            this.comment = comment;
            this.nextDay = nextDay;

            // When a deadline is given, the text is left for Update to fill, because comment is
            // then a format string that takes hours and minutes.
            if (nextDay == null)
            {
                var comp = FontManager.CheckDefaultFont(infoDescriptionText);
                comp.text = comment;
            }

            var popupTransform = popup.GetComponent<RectTransform>() as Transform;
            popupTransform.localPosition = GetAdjustedScreenPosition(position);

            bg.AddListener(Hide);
        }

        public void Show()
        {
            popupUIAnimation.Show();
        }

        public void Hide()
        {
            var seq = DOTween.Sequence();
            seq.Append(popupUIAnimation.Hide());
            // The instance is destroyed only after the hide tween finishes, so the closing
            // animation is not cut off.
            seq.OnComplete(() =>
            {
                var dm = new ModalModule.DestroyModalInstanceMessage();
                dm.Target = gameObject;
                dm.Dispatch();
            });
            seq.Play();
        }

        /// <summary>
        /// TooltipInfo의 사이즈에 맞게 위치 계산의 조정이 필요해졌다.
        /// </summary>
        private Vector3 GetAdjustedScreenPosition(Vector3 position)
        {
            var rectTransform = popup.GetComponent<RectTransform>();
            // Pivot offset in the popup's own units; for example, a 400×200 rect with pivot (0.5,
            // 0.5) gives (200, 100).
            var pivot = Vector3.Scale(rectTransform.rect.size, rectTransform.pivot);

            var canvasRectTransform = transform.root.GetComponentInChildren<Canvas>().GetComponent<RectTransform>();
            var canvasRect = canvasRectTransform.rect;

            // Screen pixels are converted to canvas units by the width ratio alone; for example, a
            // canvas width of 1080 on a 2160-pixel screen gives 0.5.
            var screenToCanvasratio = canvasRect.width / Screen.width;
            var adjustedPosition = position * screenToCanvasratio;

            // The clamp keeps the popup margin units inside the canvas, and the subtraction then
            // moves to a centre origin: with width 1080, margin 30 and pivot.x 200, x = 1000
            // clamps to 850 and becomes 310.
            var adjustedX = Mathf.Clamp(adjustedPosition.x, margin + pivot.x, canvasRect.width - margin - pivot.x) - canvasRect.width * 0.5f;
            var adjustedY = Mathf.Clamp(adjustedPosition.y + offsetY, margin + pivot.y, canvasRect.height - margin - pivot.y) - canvasRect.height * 0.5f;

            return new Vector3(adjustedX, adjustedY);
        }

        private void Update()
        {
            // 리프레시 타임 체크. 쿨타임 데이터일때만 실행
            if (comment.IsNullOrEmpty() == false && nextDay != null)
            {
                var next = (DateTime)nextDay;
                var now = DateTime.UtcNow;

                // comment의 변경이 필요함. 아직 시간이 남은 경우
                if (next >= now)
                {
                    TimeSpan span = next - now;
                    var comp = FontManager.CheckDefaultFont(infoDescriptionText);
                    comp.text = string.Format(comment, span.Hours, span.Minutes);
                }
                else
                {
                    Hide();
                }
            }
        }
    }
}
