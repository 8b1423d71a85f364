/*
 * A scroll row for one event news entry. SetData fills in the title, content, local date range, an
 * optional progress gauge and the new mark, and keeps the news item for the click handler. A click
 * opens a web page when the link target is an absolute URI. Otherwise it switches to the event
 * quest state when the target names a quest group, and does nothing for any other target. SetData
 * must run before the first click, because the click reads the stored item.
 */
using System;
using ClientMV.Localization;
using ClientMV.Protocol;
using ClientMV.Sound;
using ClientMV.UI;
using ClientMV.UI.StateSelector;
using Melvezo;
using static Melvezo.ToyModule;
using DrasaBex;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class EventNewsScrollItem : ScrollItem
    {
        [SceneObject("./")]
        private StateSelector_V3 stateSelector;

        [SceneObject("./")]
        private Button button;

        [SceneObject("./Text_Title")]
        private Text titleText;

        [SceneObject("./Text_Comment")]
        private Text commentText;

        [SceneObject("./Text_Date")]
        private Text dateText;

        [SceneObject("./GaugeBarGroup")]
        private StatusSelector gaugeSelctor;

        [SceneObject("./GaugeBarGroup")]
        private MVProgressBar progressBar;

        [SceneObject("./GaugeBarGroup/Text")]
        private Text gaugeText;

        private EventNewsItem eventNewsData;

        protected override void Awake()
        {
            base.Awake();
            
            button.onClick.AddListener(OnClickButton);
        }

        public override void SetData(IScrollItemData scrollData)
        {
            // Expects EventNewsScrollData. Any other type makes the cast null, and the next line
            // then throws.
            var data = scrollData as EventNewsScrollData;
            eventNewsData = data.EventNewsData;

            FontManager.CheckDefaultFont(titleText).text = eventNewsData.Title;
            FontManager.CheckDefaultFont(commentText).text = eventNewsData.Content;

            var startTime = eventNewsData.StartTime.ToDateTime(Timezone.UTC).ToLocalTime();
            // A missing end time is shown as Timestamp.DistantFuture.
            var endTime = (eventNewsData.EndTime ?? Timestamp.DistantFuture).ToDateTime(Timezone.UTC).ToLocalTime();

            // Only the whole-hour part of the local offset is kept, so an offset of +5:30 is shown
            // as +5.
            var offsetHours = new DateTimeOffset(endTime).Offset.Hours;
            // A negative offset such as -3 hours gives "-3", and zero gives "+0".
            string localTimeZone = offsetHours < 0
                                         ? "-" + Math.Abs(offsetHours).ToString()
                                         : "+" + offsetHours.ToString();

            // The backslashes make the dots literal, giving year.month.day.
            var startTimeStr = startTime.ToString(@"yyyy\.MM\.dd");
            var endTimeStr = endTime.ToString(@"yyyy\.MM\.dd");

            FontManager.CheckDefaultFont(dateText).text = $"{startTimeStr} - {endTimeStr} (UTC {localTimeZone})";

            // Both counts are nullable and are null for news items that do not link to a quest
            // group.
            if (data.ClearCount != null && data.MaxCount != null)
            {
                progressBar.SetActive(true);
                // Float division, so 2 out of 5 gives 0.4. A MaxCount of 0 gives NaN or infinity
                // rather than an exception.
                progressBar.Value = data.ClearCount.Value / (float)data.MaxCount.Value;
                FontManager.CheckDefaultFont(gaugeText).text = $"{data.ClearCount.Value}/{data.MaxCount.Value}";
                // The gauge shows the "Upgradeable" state only when the clear count equals the
                // maximum.
                gaugeSelctor.Set(data.ClearCount.Value != data.MaxCount.Value ? "Unupgradeable" : "Upgradeable");
            }
            else
            {
                progressBar.SetActive(false);
            }

            stateSelector.Set(data.IsNewMark ? "NewMarkOn" : "NewMarkOff");
        }

        private void OnClickButton()
        {
            SoundModule.PlayUISound(UISound.Confirm, gameObject);

            var linkTarget = eventNewsData.LinkTarget;

            // The URL check runs first, so a link target that is an absolute URI never reaches the
            // quest group lookup.
            if (Uri.IsWellFormedUriString(linkTarget, UriKind.Absolute))
            {
                var showWebPage = new ShowWebPage
                {
                    pageTitle = eventNewsData.Title,
                    pageUrl = linkTarget
                };

                showWebPage.Dispatch(null);
            }
            else if (EventQuestDataRepository.EventQuestGroupDatas.ContainsKey(linkTarget))
            {
                var switchToEventQuest = new MVStateModule.SwitchToEventQuest { Event = eventNewsData };
                switchToEventQuest.Dispatch(null);
            }
        }
    }
}
