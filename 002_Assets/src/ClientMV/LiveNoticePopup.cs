/*
 * Shows a system popup with a notice text that closes itself three seconds after opening. The open
 * and close tweens switch the background selector between its Show and Hide states. A private
 * message type carries the timed close back to this popup's own handler.
 */
using DG.Tweening;
using ClientMV.Localization;
using IxmeZa;
using ClientMV.Data;
using ClientMV.UI.StateSelector;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Melvezo;

namespace ClientMV
{
    public class LiveNoticePopup : ClientMV.UI.BasePopup
    {
        [SceneObject("./FixFrame/NoticeBg")]
        private TweenSelector_V3 selector;
        
        [SceneObject("./FixFrame/NoticeBg/NoticeText")]
        private Text noticeText;
        
        private class CloseCall : MessageBase
        {
            public CloseCall() { }
        }

        
        protected override void Awake()
        {
            base.Awake();

            // Each open schedules a CloseCall three seconds later. The CloseCall handler below
            // receives it and closes the popup.
            this.OnOpen = () => {
                new CloseCall().DelayedDispatch(3f);
            };

            this.IsSytemPopup = true;
        }
        
        public void Initialize(string noticeMessage)
        {
            // CheckDefaultFont may swap the font for the current language before the text is set.
            // Open then runs the show sequence.
            noticeText.CheckDefaultFont().text = noticeMessage;
            this.Open();
        }

        [Handler]
        private void OnHandle(CloseCall msg)
        {
            Close();
        }

        public override Tween GetOpenSequence()
        {
            Sequence open = DOTween.Sequence();
            open.AppendCallbackFix(() => 
            {
                selector.Set("Show");
            });
            return open;
        }

        public override Tween GetCloseSequence()
        {
            // Once the GameObject is destroyed, no close tween is built.
            if (!base.gameObject)
                return null;

            Sequence close = DOTween.Sequence();
            
            // This near-zero tween puts the Hide callback just after the sequence start.
            close.Append(DOTween.To(() => 0, v => {}, 0, 0.0001f));
            close.AppendCallbackFix(() =>
            {
                selector.Set("Hide");
            });
            // The joined empty half-second tween makes the close sequence last about 0.5 s after
            // Hide is set.
            close.Join(DOTween.To(() => 0, v => {}, 0, 0.5f));
            
            return close;
        }
        
    }
}
