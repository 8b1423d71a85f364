/*
 * Drives one laboratory-contents entry in the UI. A caller fills a LaboratoryContentsData and
 * passes it to SetData, which stores it, writes the start and end dates as local time with a UTC
 * offset, and picks a visual state from the contents state, the reward flags and the current UTC
 * time. The start and reward buttons forward clicks to the callbacks in the stored data, so
 * SetData must run before either button is clicked. When an end time exists, a coroutine counts
 * down the remaining time and makes the start button non-interactable once it runs out; it is
 * cancelled on disable or destroy.
 */
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI.StateSelector;
using EvtaRel.Duel;
using System;
using System.Collections;
using Melvezo;
using ClientMV.UI;
using DrasaBex;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV
{
    /// <summary>
    /// Plain input for SetData. Both timestamps are converted as UTC.
    /// </summary>
    public class LaboratoryContentsData
    {
        public DuelType DuelType;

        public Timestamp StartTime;
        /// <summary>
        /// Null means open-ended: the end is treated as DateTime.MaxValue and no countdown runs.
        /// </summary>
        public Timestamp? EndTime;
        public bool IsReward;
        public bool IsReceiveReward;
        public LaboratoryContentsState ContentsState;


        /// <summary>
        /// Both callbacks are invoked with ?., so leaving them null is allowed.
        /// </summary>
        public Action OnClickStart;
        public Action OnClickReceiveReward;
    }

    public class LaboratoryContentsButton : MVUIPartBehaviour
    {
        [SceneObject("./")]
        private StateSelector_V3 selector;
        [SceneObject("./RemainTimeGroup")]
        private StateSelector_V3 remainTimeSelector;
        [SceneObject("./Text_RemainTime")]
        private Text remainTimeText;
        [SceneObject("./ProgressState")]
        private StateSelector_V3 pregressSelector;
        [SceneObject("./StartDateText")]
        private TextTranslator startDateText;
        [SceneObject("./EndDateText")]
        private TextTranslator endDateText;
        [SceneObject("./StartButton")]
        private Button startButton;
        [SceneObject("./RewardButton")]
        private Button rewardButton;

        /// <summary>
        /// Only exposed through DuelType; SetData does not read data.DuelType.
        /// </summary>
        [SerializeField]
        private DuelType duelType;
        public DuelType DuelType => duelType;

        private LaboratoryContentsData data;

        /// <summary>
        /// Kept so OnDisable and OnDestroy can cancel the running countdown.
        /// </summary>
        private Chore remainTimeChore;

        protected override void Awake()
        {
            base.Awake();
            
            // The listeners read the data field at click time, so they use whatever SetData stored
            // last; data is dereferenced directly and must already be set.
            startButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, startButton.gameObject);
                data.OnClickStart?.Invoke();
            });
            
            rewardButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, startButton.gameObject);
                data.OnClickReceiveReward?.Invoke();
            });
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Stops the countdown so it does not keep writing to an inactive object.
            if (remainTimeChore != null)
                remainTimeChore.Cancel();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (remainTimeChore != null)
                remainTimeChore.Cancel();
        }

        public void SetData(LaboratoryContentsData data)
        {
            this.data = data;
            
            var startTime = data.StartTime.ToDateTime(Timezone.UTC);
            // MaxValue makes every "has it ended" comparison false for open-ended content.
            var endTime = data.EndTime.HasValue ? data.EndTime.Value.ToDateTime(Timezone.UTC) : DateTime.MaxValue;

            SetDateText(startDateText, startTime);
            SetDateText(endDateText, endTime);

            // Disabled and Hide have their own layouts; every other state goes through the
            // time-based logic.
            switch(data.ContentsState)
            {
                case LaboratoryContentsState.Disabled:
                    SetAsDisabled(startTime, endTime);
                    break;
                case LaboratoryContentsState.Hide:
                    SetAsHide(startTime, endTime);
                    break;
                default:
                    SetAsEnabled(startTime, endTime);
                    break;
            }
        }

        private void SetAsEnabled(DateTime startTime, DateTime endTime)
        {
            // Reward entries ignore the times entirely: IsReceiveReward true shows Completed with
            // a clickable reward button, false shows Preparing with it locked.
            if (data.IsReward)
            {
                selector.Set(data.IsReceiveReward ? "Completed" : "Preparing");
                rewardButton.interactable = data.IsReceiveReward;
            }
            else if (startTime > DateTime.UtcNow)
            {
                // The checks run in order: not started, past end, otherwise running. With start
                // 10:00, end 12:00 and now 11:00, this reaches Progress and enables start.
                selector.Set("Preparing");
                startButton.interactable = false;
            }
            else if (endTime < DateTime.UtcNow)
            {
                selector.Set("Completed");
                rewardButton.SetActive(false);
                startButton.SetActive(true);
                startButton.interactable = false;
            }
            else
            {
                selector.Set("Progress");
                startButton.interactable = true;
            }

            // The countdown starts even if the end has already passed; the loop then never runs
            // and the start button is disabled at once.
            if (data.EndTime.HasValue)
            {
                remainTimeSelector.SetActive(true);
                remainTimeChore = Chore.Execute(RemainTimeChore(endTime));
            }
            else
            {
                remainTimeSelector.SetActive(false);
                pregressSelector.Set("Empty");
            }
        }

        /// <summary>
        /// Disabled entries never show a countdown; only the reward flag chooses the state.
        /// </summary>
        private void SetAsDisabled(DateTime startTime, DateTime endTime)
        {
            if (data.IsReward)
            {
                selector.Set("Completed");
                rewardButton.interactable = data.IsReceiveReward;
            }
            else
            {
                selector.Set("Preparing");
                startButton.interactable = false;
            }
            remainTimeSelector.SetActive(false);
            pregressSelector.Set("Empty");
        }

        private void SetAsHide(DateTime startTime, DateTime endTime)
        {
            if (data.IsReward)
            {
                selector.Set("Completed");
                rewardButton.interactable = data.IsReceiveReward;
            }
            else
            {
                // A hidden non-reward entry deactivates its whole object.
                this.SetActive(false);
            }
            remainTimeSelector.SetActive(false);
            pregressSelector.Set("Empty");
        }

        private void SetDateText(TextTranslator text, DateTime? dateTime)
        {
            if (dateTime.HasValue)
            {
                var utcTime = dateTime.Value;
                var localTime = utcTime.ToLocalTime();

                // Only the hour component of the offset is kept, so a +5:30 zone prints "+5".
                // Local 09:00 against UTC 00:00 gives 9 and the suffix "(UTC +9)".
                var hourGap = (localTime - utcTime).Hours;
                var hourSign = hourGap < 0 ? hourGap.ToString() : $"+{hourGap}";

                // "hh" is the 12-hour clock with a leading zero; "tt" is the AM/PM designator of
                // the current culture.
                var hour = localTime.ToString("hh");
                var ampm = localTime.ToString("tt");

                // Month, day, hour and AM/PM fill the translated format; the UTC suffix is
                // appended after ApplyTranslate so translation does not overwrite it.
                text.SetStringFormatArgs(localTime.Month, localTime.Day, hour, ampm);
                text.ApplyTranslate();
                text.text = $"{text.text} (UTC {hourSign})";
            }
        }

        private IEnumerator RemainTimeChore(DateTime endTime)
        {
            var remainTime = endTime - DateTime.UtcNow;
            // The label's initial text is read once as a {0} format string before the loop
            // overwrites it.
            var remainTimeFormat = remainTimeText.text;
            while (remainTime.Ticks > 0)
            {
                // Shows the largest nonzero unit, then waits one such unit before recomputing.
                // With 2 days 5 hours left it shows 2 days and rechecks 24 hours later. Under a
                // minute it shows 1 minute and rechecks every frame.
                if (remainTime.Days > 0)
                {
                    remainTimeSelector.Set("Days");
                    remainTimeText.CheckDefaultFont().text = string.Format(remainTimeFormat, remainTime.Days);
                    yield return WaitFor.Seconds(60 * 60 * 24);
                }
                else if (remainTime.Hours > 0)
                {
                    remainTimeSelector.Set("Hours");
                    remainTimeText.CheckDefaultFont().text = string.Format(remainTimeFormat, remainTime.Hours);
                    yield return WaitFor.Seconds(60 * 60);
                }
                else if (remainTime.Minutes > 0)
                {
                    remainTimeSelector.Set("Mins");
                    remainTimeText.CheckDefaultFont().text = string.Format(remainTimeFormat, remainTime.Minutes);
                    yield return WaitFor.Seconds(60);
                }
                else
                {
                    remainTimeSelector.Set("Mins");
                    remainTimeText.CheckDefaultFont().text = string.Format(remainTimeFormat, 1);
                    yield return null;
                }

                remainTime = endTime - DateTime.UtcNow;
            }

            // Once time runs out, starting is blocked and the countdown label is hidden.
            startButton.interactable = false;
            remainTimeText.SetActive(false);
            yield return null;
        }
    }
}
