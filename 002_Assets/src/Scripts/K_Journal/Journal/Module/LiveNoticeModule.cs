using Melvezo;
using IxmeZa;
using ClientMV;
using ClientMV.Localization;
using ClientMV.UI.Modal;
using ClientMV.Data;
using static ClientMV.Data.DB;

namespace ClientMV
{
    internal class LiveNoticeModule : Module
    {
        public LiveNoticeModule() : base() { }

        [Handler]
        private void OnHandle(LiveNoticeMessage msg)
        {
            var key = LocalizationDataRepository.TargetLanguage.ToLocaleCode();
            if (!msg.LocaleMessages.ContainsKey(key)) return;
            var content = msg.LocaleMessages[key];
            if (content.IsNullOrEmpty()) return;

            var noticeMessage = new ModalModule.OpenLiveNoticePopup();
            noticeMessage.NoticeMessage = content;
            noticeMessage.Dispatch();
        }
    }
}
