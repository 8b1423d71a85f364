/*
 * Shows a coupon entry popup. OK dispatches the typed text as an InputCoupon message and plays a
 * confirm sound without closing. Cancel closes the popup and plays a cancel sound. Every frame,
 * Update raises the frame while the on-screen keyboard is visible and returns it to zero height
 * otherwise.
 */
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Sound;

namespace ClientMV.UI.Modal
{
    public class InputCouponPopup : BasePopup
    {
        [SceneObject("./Frame")]
        Transform frame = default;

        [SceneObject("./InputField")]
        InputField inputField = default;
        [SceneObject("./Button_Cancel")]
        Button cancelButton = default;
        [SceneObject("./Button_OK")]
        Button confirmButton = default;

        [SerializeField]
        bool useTouchScreenKeyboard;

        protected override void Awake()
        {
			base.Awake();

            confirmButton.onClick.AddListener(RequestCoupon);
            cancelButton.onClick.AddListener(() =>
            {
                Close();
                SoundModule.PlayUISound(UISound.Cancel, cancelButton.gameObject);
            });
        }

        private void Update()
        {
            // Overwritten every frame from the keyboard state, so a value set in the inspector
            // does not persist.
            useTouchScreenKeyboard = TouchScreenKeyboard.visible;

            if (useTouchScreenKeyboard)
            {
                var getKeyboardHeight = new ResolutionModule.GetKeyboardHeight();

                var result = getKeyboardHeight.Query();
                // A failed query counts as height zero. Zero falls back to a quarter of the
                // popup's height (rect 1920 → 480); otherwise half the keyboard height is used
                // (800 → 400).
                float height = result ? getKeyboardHeight.Height : 0.0F;

                if (height == 0.0f)
                {
                    height = (transform as RectTransform).rect.height / 4.0f;
                }
                else
                {
                    height /= 2.0f;
                }

                frame.localPosition = frame.localPosition.OverrideY(height);
            }
            else
            {
                frame.localPosition = frame.localPosition.OverrideY(0.0f);
            }
        }

        void RequestCoupon()
        {
            InputCoupon message = new InputCoupon();
            // The text is sent as typed, with no trimming or empty check.
            message.Coupon = inputField.text;
            message.Dispatch();

            SoundModule.PlayUISound(UISound.Confirm, confirmButton.gameObject);
        }

        public class InputCoupon : MessageBase
        {
            public string Coupon;
        }
    }
}
