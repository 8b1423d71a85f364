/*
 * Picks the incoming notice's text for the current target language's locale code and asks the
 * modal module to open the live notice popup with that text.
 */
using Melvezo;
using IxmeZa;
using ClientMV;
using ClientMV.Localization;
using ClientMV.UI.Modal;
using ClientMV.Data;

namespace ClientMV
{
    using static ClientMV.Data.DB;
    internal class LiveNoticeModule : Module
    {
        public LiveNoticeModule() : base() { }

        [Handler]
        private void OnHandle(LiveNoticeMessage msg)
        {
            var key = LocalizationDataRepository.TargetLanguage.ToLocaleCode();
            // If there is no entry for this locale, or its text is empty, the notice is dropped
            // silently for this player.
            if (!msg.LocaleMessages.ContainsKey(key)) return;
            var content = msg.LocaleMessages[key];
            if (content.IsNullOrEmpty()) return;

            var noticeMessage = new ModalModule.OpenLiveNoticePopup();
            noticeMessage.NoticeMessage = content;
            noticeMessage.Dispatch();
        }
    }
}
