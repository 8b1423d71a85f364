/*
 * Base class for popups driven by modal messages. Open shows the object, dispatches PushPopup and
 * plays an open tween. Close and QuickClose run OnClose, dispatch PopPopup, answer any pending
 * close request, hide the object and request its destruction; Close does this only after its close
 * tween finishes. Each open or close first calls ActiveTweenPool.Kill with this object's hash
 * code, then stores its new tween under that code.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using ClientMV.UI.Modal;
using Melvezo;
using UnityEngine;

namespace ClientMV.UI
{
    /// <summary>
    ///  CALL 보낸 뒤 해당 객체 Dispose될 시 처리
    /// </summary>
    public class ClosePopupRequest : RequestBase
    {
        /// <summary>
        /// The popup to close; a request naming another popup is ignored.
        /// </summary>
        public IPopup Popup;
        /// <summary>
        /// When set, OnBackButton runs before closing.
        /// </summary>
        public bool ByBackButton;
    }

    public abstract class BasePopup : MVUIPartBehaviour, IPopup
    {
        public System.Action OnOpen;
        public System.Action OnClose;
        public System.Action OnBackButton;

        public GameObject GameObject { get { return gameObject; } }
        public bool UseBackButton { get { return useBackButton; } protected set { useBackButton = value; } }

        public bool IsSytemPopup { get; set; }

        /// <summary>
        /// Guards Close and QuickClose, so a popup is closed only once per Open.
        /// </summary>
        private bool isClosed = false;
        private ClosePopupRequest closePopupRequest;
        private bool useBackButton = true;

        [RequestHandler]
        void IPopup.OnHandler(ClosePopupRequest msg)
        {
            if (msg.Popup == this)
            {
                // Kept so the reply is sent when closing finishes, not when the request arrives.
                closePopupRequest = msg;
                if (msg.ByBackButton && OnBackButton != null)
                {
                    OnBackButton();
                }

                Close();
            }
        }

        [Button(ButtonSizes.Large), DisableInEditorMode]
        [HorizontalGroup("테스트")]
        public void Open()
        {
            isClosed = false;
            gameObject.SetActive(true);

            if (OnOpen != null)
            {
                OnOpen();
            }

            new Modal.ModalModule.PushPopup { Popup = this }.Dispatch();

            ActiveTweenPool.Instance.Kill(GetHashCode());
            var sequence = DOTween.Sequence();
            sequence.Append(GetOpenSequence());
            sequence.Play();
            ActiveTweenPool.Instance.Add(GetHashCode(), sequence);
        }

        [Button(ButtonSizes.Large), DisableInEditorMode]
        [HorizontalGroup("테스트")]
        public void Close()
        {
            if (isClosed)
            {
                return;
            }
            isClosed = true;

            if (OnClose != null)
            {
                OnClose();
            }

            new Modal.ModalModule.PopPopup { Popup = this }.Dispatch();

            ActiveTweenPool.Instance.Kill(GetHashCode());
            var sequence = DOTween.Sequence();
            sequence.Append(GetCloseSequence());
            // Cleanup waits for the close tween to finish. The request is answered once, then the
            // object is hidden and its destruction requested.
            sequence.OnComplete(() =>
            {
                if (closePopupRequest != null)
                {
                    closePopupRequest.Reply();
                    closePopupRequest = null;
                }

                // Unity's null check is true for a destroyed object, so the hide is skipped if the
                // popup is already gone.
                if (gameObject != null)
                {
                    gameObject.SetActive(false);
                }
                new Modal.ModalModule.DestroyModalInstanceMessage { Target = gameObject }.Dispatch();
            });
            sequence.Play();
            ActiveTweenPool.Instance.Add(GetHashCode(), sequence);
        }

        public void QuickClose()
        {
            if (isClosed)
            {
                return;
            }
            isClosed = true;

            if (OnClose != null)
            {
                OnClose();
            }

            new Modal.ModalModule.PopPopup { Popup = this }.Dispatch();

            ActiveTweenPool.Instance.Kill(GetHashCode());

            // Same cleanup as Close, done at once with no tween.
            if (closePopupRequest != null)
            {
                closePopupRequest.Reply();
                closePopupRequest = null;
            }
            gameObject.SetActive(false);
            new Modal.ModalModule.DestroyModalInstanceMessage { Target = gameObject }.Dispatch();
        }

        public virtual Tween GetOpenSequence()
        {
            var animation = gameObject.GetComponent<PopupUIAnimation>();
            if (animation != null)
            {
                return animation.Show();
            }

            // UI Animation 없는 경우
            var canvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
            // Without a PopupUIAnimation, the popup fades its CanvasGroup from 0 to 1 over 0.01
            // seconds, so it appears almost at once.
            canvasGroup.alpha = 0;
            return canvasGroup.DOFade(1, 0.01f);
        }

        public virtual Tween GetCloseSequence()
        {
            if (gameObject == null)
            {
                // Returns null when the object is already destroyed.
                return null;
            }

            var animation = gameObject.GetComponent<PopupUIAnimation>();

            if (animation != null)
            {
                return animation.Hide();
            }

            // UI Animation 없는 경우
            var canvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
            canvasGroup.alpha = 1;
            return canvasGroup.DOFade(0, 0.01f);
        }
    }
}
