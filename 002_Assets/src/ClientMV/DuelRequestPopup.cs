/*
 * Shows a popup while a duel request waits for an answer, and lets the requester withdraw it.
 * Initialize opens the popup in its waiting form with only the cancel button shown. A RejectDuel
 * message switches it to the cancelled text with only the confirm button shown. Both buttons close
 * the popup and play a click. Cancel also asks DuelRequestModule to withdraw the request, and the
 * outcome of that request is only logged.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Sound;
using Melvezo;

namespace ClientMV
{
    public class DuelRequestPopup : ClientMV.UI.BasePopup
    {
        public class RejectDuel : Melvezo.MessageBase
        {
        }

        [Melvezo.SceneObject("./DescriptionText")]
        Text descriptionText;

        [Melvezo.SceneObject("./ButtonConfirm")]
        Button confirmButton;

        [Melvezo.SceneObject("./ButtonCancel")]
        Button cancelButton;

        protected override void Awake()
        {
            base.Awake();          

            // Listeners run in the order they were added, so the popup closes before the click
            // sound plays and, for cancel, before the withdraw request is sent.
            confirmButton.onClick.AddListener(Close);
            confirmButton.onClick.AddListener(() => SoundModule.PlayUISound(UISound.Click));

            cancelButton.onClick.AddListener(Close);
            cancelButton.onClick.AddListener(() => SoundModule.PlayUISound(UISound.Click));

            cancelButton.onClick.AddListener(() => {
                DuelRequestModule module = GameSystem.FindModule<DuelRequestModule>();

                // The success flag is ignored and both outcomes are only logged, because the popup
                // is already closed either way.
                module.CancelInvitationRequest(
                    (bool isSuccess) => {
                        Debug.Log("듀얼 신청 취소 성공");
                    },
                    (string failReason) => {
                        Debug.Log($"듀얼 신청 취소 실패 : {failReason}");
                    });
            });
        }

        public void Initialize()
        {
            this.Open();

            this.confirmButton.SetActive(false);
            this.cancelButton.SetActive(true);
            this.descriptionText.SetTextTranslator("Text/Popup/DuelRequest/Waiting");
        }

        [Melvezo.Handler]
        void OnHandler(RejectDuel msg)
        {
            // Confirm now only closes the popup, since the request has already ended.
            this.descriptionText.SetTextTranslator("Text/Popup/DuelRequest/Cancel");

            this.confirmButton.SetActive(true);
            this.cancelButton.SetActive(false);
        }
    }
}
