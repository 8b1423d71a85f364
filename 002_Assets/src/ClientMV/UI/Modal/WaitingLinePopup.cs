/*
 * Shows the player's queue position and estimated wait in hours and minutes. Initialize and an
 * UpdateMessage both route through UpdateWaiting, and a CloseMessage closes the popup.
 */
using Melvezo;
using UnityEngine.UI;
using ClientMV.Localization;
namespace ClientMV.UI.Modal
{
    public class WaitingLinePopup : BasePopup
    {
        /// <summary>
        /// 내 앞에 대기가 있을 경우 현재 대기 번호
        /// </summary>
        [SceneObject("./Text_PositionInQueue")]
        Text positionInQueueText;

        /// <summary>
        /// 내 앞에 대기가 있을 경우 대기 시간.(분)
        /// </summary>
        [SceneObject("./Text_EstimatedTimeMinute")]
        Text remainMinuteText;

        /// <summary>
        /// 내 앞에 대기가 있을 경우 대기 시간.(시)
        /// </summary>
        [SceneObject("./Text_EstimatedTimeHour")]
        Text remainHourText;

        protected override void Awake()
        {
            base.Awake();
        }

        public void Initialize(int clients, int remainSecs)
        {
            UpdateWaiting(clients, remainSecs);
        }

        public void UpdateWaiting(int clients, int remainSecs)
        {
            var comp = FontManager.CheckDefaultFont(positionInQueueText);
            comp.text = clients.ToString();

            // The seconds are split into whole hours and leftover minutes, and remaining seconds
            // are dropped: 3725 gives hour 1 and minute 2, displayed as "01" and "02".
            int hour = remainSecs / 3600;
            int minute = remainSecs % 3600 / 60;

            // A wait under a minute would read 00:00, so it is shown as one minute; for example,
            // 45 seconds displays "00" and "01".
            if (hour == 0 && minute == 0)
                minute = 1;

            comp = FontManager.CheckDefaultFont(remainHourText);
            comp.text = hour.ToString("00");
            comp = FontManager.CheckDefaultFont(remainMinuteText);
            comp.text = minute.ToString("00");
        }

        [Handler]
        private void OnHandler(UpdateMessage message)
        {
            UpdateWaiting(message.Clients, message.RemainSecs);
        }

        [Handler]
        private void OnHandler(CloseMessage message)
        {
            Close();
        }

        /// <summary>
        /// Carries the values UpdateWaiting needs: Clients becomes the queue position text, and
        /// RemainSecs is the wait in seconds.
        /// </summary>
        public class UpdateMessage : MessageBase
        {
            public int Clients;
            public int RemainSecs;
        }
        public class CloseMessage : MessageBase
        {
        }
    }
}
