/*
 * Attendance reward popup. Initialize writes the day index and the reward lines, then opens the
 * popup; the background or the confirm button closes it.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Localization;
using ClientMV.Sound;

namespace ClientMV.UI.Modal
{
    /// <summary>
    /// 출석 보상 수령 팝업 (ModalModule.OpenAttendanceRewardPopup, 보상 연출이 끝난 뒤 열림)
    /// </summary>
    public class AttendanceRewardPopup : BasePopup
    {
        [SceneObject("./Background")]
        BackgroundTrigger bgTrigger;
        [SceneObject("./Button_Confirm")]
        Button confirmButton;
        [SceneObject("./DateText")]
        Text dateText;
        [SceneObject("./RewardText")]
        Text rewardText;

        protected override void Awake()
        {
            base.Awake();
            bgTrigger.AddListener(Close);
            confirmButton.onClick.AddListener(() => { Close(); SoundModule.PlayUISound(UISound.Click, confirmButton.gameObject); });
        }

        public void Initialize(AttendanceRewardType type, int index, List<MailRewardData> rewards)
        {
            // AttendanceRewardItem 과 같이 출석 일차를 두 자리로 보여줍니다
            dateText.CheckDefaultFont().text = index.ToString("00");
            // One line per reward: its ProductData display name, then " x" and the count. A reward
            // with count 3 shows as "name x3", and the lines are joined with newlines.
            rewardText.CheckDefaultFont().text = string.Join("\n", rewards.Select(reward => new ProductData(reward).GetDisplayName() + " x" + reward.Count).ToArray());

            // Both texts are filled before Open, so the popup never shows stale values from an
            // earlier use.
            Open();
        }
    }
}
