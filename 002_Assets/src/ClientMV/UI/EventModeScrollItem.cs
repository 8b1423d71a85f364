/*
 * Renders one entry of an event list, bound either to an event-mode stage group or to an
 * event-news item, and fills in the state selector, title and comment, decoration image,
 * background cover, date texts and a remaining-time countdown. The public SetData clears the
 * previous binding and any running countdown, then hands off to the overload for the data's
 * runtime type. The start button reads whichever data field is bound at the moment it fires. The
 * countdown runs as a Chore coroutine that is cancelled on rebind, disable and destroy.
 */
using ClientMV.AssetBundle;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Localization;
using ClientMV.Protocol;
using ClientMV.ReddotIndicator;
using ClientMV.Sound;
using ClientMV.UI.StateSelector;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    /// <summary>
    /// Adds the stage group to the shared event data; the mode overload of SetData reads its
    /// availability, allowed weekdays and start and end times from it.
    /// </summary>
    public class EventModeScrollData : EventScrollData
    {
        public EventModeStageGroupData StageGroupData { get; set; }
    }
}

namespace ClientMV.UI
{
    public class EventModeScrollItem : ScrollItem
    {
        #region MessageBase
        /// <summary>
        /// Dispatched by the start button when the item is bound to event-mode data; its values are
        /// copied from that data when the callback runs.
        /// </summary>
        public class SelectEventMode : MessageBase
        {
            public string StageGroupId { get; set; }
            public Texture2D CoverImageTexture { get; set; }
            public bool IsDailyStage { get; set; }
        }

        /// <summary>
        /// Dispatched by the start button when the item is bound to news data; both fields are set
        /// once in the constructor.
        /// </summary>
        public class SelectEventNews : MessageBase
        {
            public readonly EventNewsItem EventNewsItem;
            public readonly Texture2D CoverImageTexture;

            public SelectEventNews(EventNewsItem eventNewsItem, Texture2D coverImageTexture)
            {
                EventNewsItem = eventNewsItem;
                CoverImageTexture = coverImageTexture;
            }
        }
        #endregion

        #region SceneObject
        /// <summary>
        /// Root selector, switched among "Completed", "Progress" and "Preparing" by the SetData
        /// overloads.
        /// </summary>
        [SceneObject("./")]
        StateSelector_V3 selector = null;
        [SceneObject("./ModeImage")]
        Image background = null;

        /// <summary>
        /// Shown only while a countdown is running; RemainTimeChore switches it among "Days",
        /// "Hours" and "Mins".
        /// </summary>
        [SceneObject("./RemainTimeGroup")]
        StateSelector_V3 remainTimeSelector = null;
        /// <summary>
        /// RemainTimeChore reads this text when it starts and uses it as the format string for the
        /// count.
        /// </summary>
        [SceneObject("./Text_RemainTime")]
        Text remainTimeText = null;

        [SceneObject("./Text_Title")]
        Text titleText = null;
        [SceneObject("./Text_Comment")]
        Text commentText = null;

        /// <summary>
        /// Set to "Empty" when the bound data has no end time.
        /// </summary>
        [SceneObject("./ProgressState")]
        StateSelector_V3 pregressSelector = null;
        [SceneObject("./StartDateText")]
        TextTranslator startDateText = null;
        [SceneObject("./EndDateText")]
        TextTranslator endDateText = null;

        [SceneObject("./StartButton")]
        Button startButton = null;
        /// <summary>
        /// Same object as startButton; it shows the new mark through the reddot module's on and off
        /// states.
        /// </summary>
        [SceneObject("./StartButton")]
        StatusSelector startButtonSelector = null;

        [SceneObject("./EventImage")]
        Image eventImage = null;
        #endregion

        #region Inspector
        /// <summary>
        /// Background used when there is neither a downloaded cover texture nor a default cover
        /// path.
        /// </summary>
        [SerializeField]
        Sprite loadingImage = null;
        #endregion

        /// <summary>
        /// Handle to the running countdown, or null when none is running.
        /// </summary>
        Chore remainTimeChore = null;
        /// <summary>
        /// SetData nulls both data fields before binding one, so at most one of them is set; the
        /// click callback checks the mode data first.
        /// </summary>
        EventModeScrollData eventModeScrollData = null;
        EventNewsScrollData eventNewsScrollData = null;

        #region MonoBehaviour
        protected override void Awake()
        {
            base.Awake();

            startButton.onClick.AddListener(() =>
            {
                // The callback reads the data fields each time it runs, so a later call made
                // through the history entry uses whatever data is bound then, and does nothing if
                // neither field is set.
                Action onPopupCloseCallback = () =>
                {
                    if (eventModeScrollData != null)
                    {
                        new SelectEventMode
                        {
                            StageGroupId = eventModeScrollData.StageGroupData.Id,
                            CoverImageTexture = eventModeScrollData.CoverImageTexture,
                            IsDailyStage = eventModeScrollData.IsDailyStage,
                        }.Dispatch();
                    }
                    else if (eventNewsScrollData != null)
                    {
                        new SelectEventNews(eventNewsScrollData.EventNewsItem, eventNewsScrollData.CoverImageTexture).Dispatch();
                    }
                };
                // Runs once right away, then the same callback becomes the Action of a history
                // entry named "Popup".
                onPopupCloseCallback();

                new MVStateModule.AddHistory
                {
                    Name = "Popup",
                    Action = onPopupCloseCallback,
                }.Dispatch();

                SoundModule.PlayUISound(UISound.Confirm, this.gameObject);
            });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (remainTimeChore != null)
            {
                remainTimeChore.Cancel();
            }
        }

        /// <summary>
        /// Only cancels the countdown; the field keeps its reference until the next SetData sets it
        /// to null.
        /// </summary>
        protected override void OnDisable()
        {
            if (remainTimeChore != null)
            {
                remainTimeChore.Cancel();
            }
        }
        #endregion

        /// <summary>
        /// Only news-bound items react: the new mark is queried again by LinkTarget, stored back on
        /// the data and pushed to the button selector.
        /// </summary>
        [Handler]
        private void OnHandle(ReddotMessage.SetEventQuestReddotCall msg)
        {
            if (eventNewsScrollData != null)
            {
                eventNewsScrollData.IsNewMark = new EventNewsModule.ReddotQuery { EventName = eventNewsScrollData.EventNewsItem.LinkTarget }.Query();
                startButtonSelector.Set(eventNewsScrollData.IsNewMark ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF);
            }
        }

        #region public
        public override void SetData(IScrollItemData scrollData)
        {
            this.eventModeScrollData = null;
            this.eventNewsScrollData = null;

            // Stops the countdown of the previous binding, so a recycled item never runs two
            // countdowns that write to the same text.
            if (remainTimeChore != null)
            {
                remainTimeChore.Cancel();
                remainTimeChore = null;
            }
            // When a countdown ends it disables the button and hides the text, so both are
            // restored here before binding new data.
            startButton.interactable = true;
            remainTimeText.SetActive(true);

            // If the data is neither type, both fields stay null and the click callback sends
            // nothing.
            if (scrollData is EventModeScrollData eventModeScrollData)
            {
                SetData(eventModeScrollData);
            }
            else if (scrollData is EventNewsScrollData eventScrollData)
            {
                SetData(eventScrollData);
            }
        }

        private void SetData(EventModeScrollData data)
        {
            this.eventModeScrollData = data;
            EventModeStageGroupData stageGroupData = data.StageGroupData;

            // When the group is not available at the current UTC time, only a warning is logged
            // and the root selector keeps its previous state.
            if (stageGroupData.IsAvailable(DateTime.UtcNow))
            {
                var isComplete = new EventModeSceneModule.GetComplete { EventScrollData = data }.Query();
                if (isComplete == true)
                {
                    selector.Set("Completed");
                }
                else
                {
                    // The end date format arguments are zeroed before "Progress" is shown; the
                    // SetDateText calls further down may overwrite this text.
                    endDateText.SetStringFormatArgs(new object[] { 0, 0, 0, 0 });
                    selector.Set("Progress");
                }
            }
            else
            {
                Debug.LogWarning("(!IsVisible && !IsAvailable)인 데이터가 스크롤아이템에 들어왔습니다.");
            }

            FontManager.CheckDefaultFont(titleText).text = data.EventNewsItem.Title;
            FontManager.CheckDefaultFont(commentText).text = data.EventNewsItem.Content;

            SetDeco(data);
            SetBackground(data);

            // Fewer than 7 allowed weekdays marks a weekday-limited group: both date texts list
            // those weekdays, orange and cyan, and no countdown runs. A full week falls back to
            // the start and end times.
            if (stageGroupData.AvailableDayOfWeekSet.Count < 7)
            {
                SetDateText(startDateText, stageGroupData.AvailableDayOfWeekSet, "#ffa200");
                SetDateText(endDateText, stageGroupData.AvailableDayOfWeekSet, "#22ebff");
                remainTimeSelector.SetActive(false);
            }
            else
            {
                if (stageGroupData.EndTime != null)
                {
                    SetDateText(startDateText, stageGroupData.StartTime);
                    SetDateText(endDateText, stageGroupData.EndTime);
                    remainTimeSelector.SetActive(true);
                    remainTimeChore = Chore.Execute(RemainTimeChore(stageGroupData.EndTime.Value));
                }
                else
                {
                    remainTimeSelector.SetActive(false);
                    pregressSelector.Set("Empty");
                }
            }

            startButtonSelector.Set(data.IsNewMark ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF);
        }

        private void SetData(EventNewsScrollData data)
        {
            this.eventNewsScrollData = data;
            EventNewsItem eventNewsItem = data.EventNewsItem;
            // A missing end time becomes DateTime.MaxValue, so the window check below is
            // open-ended after the start.
            DateTime startTime = eventNewsItem.StartTime.ToDateTime(DrasaBex.Timezone.UTC);
            DateTime endTime = eventNewsItem.EndTime == null ? DateTime.MaxValue : eventNewsItem.EndTime.Value.ToDateTime(DrasaBex.Timezone.UTC);

            // Half-open window: the item is live from startTime up to but not including endTime.
            if (startTime <= DateTime.UtcNow && DateTime.UtcNow < endTime)
            {
                var isComplete = new EventModeSceneModule.GetComplete { EventScrollData = data }.Query();
                if (isComplete == true)
                {
                    selector.Set("Completed");
                }
                else
                {
                    endDateText.SetStringFormatArgs(new object[] { 0, 0, 0, 0 });
                    selector.Set("Progress");
                }
            }
            else
            {
                // Covers both "not started yet" and "already ended".
                selector.Set("Preparing");
            }

            FontManager.CheckDefaultFont(titleText).text = eventNewsItem.Title;
            FontManager.CheckDefaultFont(commentText).text = eventNewsItem.Content;

            SetDeco(data);
            SetBackground(data);

            // The countdown uses the converted endTime; with no end time the progress area shows
            // "Empty".
            if (eventNewsItem.EndTime != null)
            {
                SetDateText(startDateText, startTime);
                SetDateText(endDateText, endTime);
                remainTimeSelector.SetActive(true);
                remainTimeChore = Chore.Execute(RemainTimeChore(endTime));
            }
            else
            {
                remainTimeSelector.SetActive(false);
                pregressSelector.Set("Empty");
            }

            startButtonSelector.Set(data.IsNewMark ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF);
        }
        #endregion

        #region private
        /// <summary>
        /// Decoration is looked up by LinkTarget. A downloaded deco texture takes priority, then a
        /// bundle image path, otherwise the image is hidden. Both image paths apply the offset and
        /// uniform scale from the decoration data.
        /// </summary>
        private void SetDeco(EventScrollData eventScrollData)
        {
            bool hasDecorationData = DB.EventModeDataRepository.ContainsDecorationData(eventScrollData.EventNewsItem.LinkTarget);

            if (hasDecorationData == false)
            {
                eventImage.SetActive(false);
                return;
            }

            EventModeDecorationData decorationData = DB.EventModeDataRepository.GetDecorationData(eventScrollData.EventNewsItem.LinkTarget);
            Texture2D decoImageTexture = eventScrollData.DecoIamgeTexture;

            if (decoImageTexture != null)
            {
                // Sprite.Create takes a normalized pivot, so Vector2.one puts the pivot at the
                // top-right corner of the texture.
                Sprite sprite = Sprite.Create(decoImageTexture, Rect.MinMaxRect(0, 0, decoImageTexture.width, decoImageTexture.height), Vector2.one);
                sprite.name = "<web>" + eventScrollData.EventNewsItem.LinkTarget + "_Deco";
                // HideAndDontSave keeps the runtime sprite out of the hierarchy and out of saving,
                // and Unity does not unload it as an unused asset.
                sprite.hideFlags = HideFlags.HideAndDontSave;
                eventImage.SetActive(true);
                eventImage.sprite = sprite;
                eventImage.SetNativeSize();
                eventImage.transform.localPosition = decorationData.Offset;
                eventImage.transform.localScale = Vector3.one * decorationData.Scale;
            }
            else if (decorationData.ImagePath.IsNullOrEmpty() == false)
            {
                eventImage.SetActive(true);
                eventImage.sprite = BundleResources.Load<Sprite>(decorationData.ImagePath);
                eventImage.SetNativeSize();
                eventImage.transform.localPosition = decorationData.Offset;
                eventImage.transform.localScale = Vector3.one * decorationData.Scale;
            }
            else
            {
                eventImage.SetActive(false);
            }
        }

        private void SetBackground(EventScrollData eventScrollData)
        {
            // The character layer is hidden first, so it shows again only when the default-cover
            // branch below turns it back on.
            GameObject characterImageObj = background.gameObject.FindChild("image_character");
            if (characterImageObj != null)
            {
                characterImageObj.SetActive(false);
            }

            Texture2D coverImageTexture = eventScrollData.CoverImageTexture;
            if (coverImageTexture != null)
            {
                // The background starts fully transparent and DOTween fades it to white over 0.1
                // seconds while the downloaded cover is applied with a centered pivot.
                Color color = new Color(0, 0, 0, 0);
                background.color = color;
                background.DOColor(Color.white, 0.1f);

                Sprite coverImage = Sprite.Create(coverImageTexture, Rect.MinMaxRect(0, 0, coverImageTexture.width, coverImageTexture.height), Vector2.one * 0.5f);
                coverImage.name = "<web>" + eventScrollData.EventNewsItem.LinkTarget;
                coverImage.hideFlags = HideFlags.HideAndDontSave;
                background.sprite = coverImage;
            }
            else if (eventScrollData.DefaultCoverImagePath.IsNullOrEmpty() == false)
            {
                string defaultCoverImagePath = eventScrollData.DefaultCoverImagePath;
                // The default cover comes from two card assets at the same path, "bg" for the
                // background and "character" for the overlay layer.
                Sprite coverImage = AssetBundleManager.LoadCardAsset<Sprite>(defaultCoverImagePath, "bg");
                background.sprite = coverImage;
                Rect backgroundRect = background.GetComponent<RectTransform>().rect;

                if (characterImageObj == null)
                {
                    // The overlay is created once by cloning the background. Its tweens are killed
                    // and its TweenSelector_V3 is disabled so it does not animate with the
                    // original. It is then made square with the larger side; a 400x300 rect gives
                    // 400x400.
                    characterImageObj = background.gameObject.Clone("image_character");
                    characterImageObj.transform.SetParent(background.transform);
                    characterImageObj.gameObject.GetComponent<TweenSelector_V3>().KillTweens();
                    characterImageObj.gameObject.GetComponent<TweenSelector_V3>().enabled = false;
                    characterImageObj.transform.localPosition = Vector3.zero;
                    characterImageObj.transform.localRotation = Quaternion.identity;
                    characterImageObj.transform.localScale = Vector3.one;
                    characterImageObj.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(Vector2.one * Mathf.Max(backgroundRect.width, backgroundRect.height));
                }
                else
                {
                    characterImageObj.SetActive(true);
                }

                coverImage = AssetBundleManager.LoadCardAsset<Sprite>(defaultCoverImagePath, "character");
                Image characterImage = characterImageObj.GetComponent<Image>();
                characterImage.sprite = coverImage;
            }
            else
            {
                background.sprite = loadingImage;
            }
        }

        /// <summary>
        /// The input time is taken as UTC and converted with ToLocalTime into dateTimeUtc, the
        /// value that is displayed. The offset is the whole hours between the two, truncated. For
        /// 12:00 on a UTC+9 device: 21:00, timeZone 9, sign "+9", hour "09", and "PM" in an English
        /// culture. A negative offset already carries its minus sign, and zero gives "+0".
        /// </summary>
        private void SetDateText(TextTranslator text, DateTime? dateTime)
        {
            if (dateTime != null)
            {
                DateTime dateTimeLocal = dateTime.Value;
                DateTime dateTimeUtc = dateTimeLocal.ToLocalTime();

                int timeZone = (int)(dateTimeUtc - dateTimeLocal).TotalHours;
                string sign = timeZone < 0 ? $"{timeZone}" : $"+{timeZone}";
                // "hh" and "tt" are formatted with the current thread culture, not the target
                // language used for weekday names.
                string hour = dateTimeUtc.ToString("hh");
                string displayPeriod = dateTimeUtc.ToString("tt");

                text.SetStringFormatArgs(new object[] { dateTimeUtc.Month, dateTimeUtc.Day, hour, displayPeriod });
                text.ApplyTranslate();
                // The offset suffix is appended after ApplyTranslate, so the translated text does
                // not include it.
                text.text += $" (UTC {sign})";
            }
        }

        /// <summary>
        /// Weekday names come from the target language's culture and are indexed by the DayOfWeek
        /// value, Sunday being 0. Names are joined with ", ", the last separator is removed, and
        /// the list is wrapped in a rich-text color tag. For Saturday and Sunday in English with
        /// "#ffa200" this gives "&lt;Color=#ffa200&gt;Saturday, Sunday&lt;/Color&gt;". Names follow
        /// the set's enumeration order.
        /// </summary>
        private void SetDateText(TextTranslator text, IEnumerable<DayOfWeek> dayOfWeekSet, string highlightColor)
        {
            CultureInfo culture = new CultureInfo(LanguageEx.ToLocaleCode(DB.LocalizationDataRepository.TargetLanguage));
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<Color={0}>", highlightColor);
            {
                foreach (DayOfWeek dayOfWeek in dayOfWeekSet)
                {
                    string dayName = culture.DateTimeFormat.DayNames[(int)dayOfWeek];
                    sb.Append(dayName);
                    sb.Append(", ");
                }
                sb.Remove(sb.Length - 2, 2);
            }
            sb.Append("</Color>");

            // An empty translation shows the bare list; otherwise the list fills {0} of the
            // translated format.
            string format = DB.LocalizationDataRepository.TranslateText("Text/EventMode/AvailableDayOfWeek");
            if (format.IsNullOrEmpty() == true)
            {
                text.text = sb.ToString();
            }
            else
            {
                text.text = string.Format(format, sb.ToString());
            }
        }

        /// <summary>
        /// Coarse countdown: it shows the largest nonzero unit, waits one of that unit, and then
        /// recomputes from the clock. With 2 days 5 hours left it shows 2 under "Days" and waits 24
        /// hours, which leaves 1 day 5 hours.
        /// </summary>
        private IEnumerator RemainTimeChore(DateTime endTime)
        {
            TimeSpan remainTime = endTime - DateTime.UtcNow;
            string remainTimeFormat = remainTimeText.text;
            while (remainTime.Ticks > 0)
            {
                if (remainTime.Days > 0)
                {
                    remainTimeSelector.Set("Days");
                    FontManager.CheckDefaultFont(remainTimeText).text = string.Format(remainTimeFormat, remainTime.Days);
                    yield return WaitFor.Seconds(1 * 24 * 60 * 60);
                }
                else if (remainTime.Hours > 0)
                {
                    remainTimeSelector.Set("Hours");
                    FontManager.CheckDefaultFont(remainTimeText).text = string.Format(remainTimeFormat, remainTime.Hours);
                    yield return WaitFor.Seconds(1 * 60 * 60);
                }
                else if (remainTime.Minutes > 0)
                {
                    remainTimeSelector.Set("Mins");
                    FontManager.CheckDefaultFont(remainTimeText).text = string.Format(remainTimeFormat, remainTime.Minutes);
                    yield return WaitFor.Seconds(1 * 60);
                }
                else
                {
                    // Under a minute the seconds are written as plain digits, without the format
                    // string or a selector change, and the loop refreshes every second.
                    remainTimeText.text = remainTime.Seconds.ToString();
                    yield return WaitFor.Seconds(1);
                }

                remainTime = endTime - DateTime.UtcNow;
            }

            // Once time runs out the button is disabled and the text hidden; SetData restores both
            // on the next binding.
            startButton.interactable = false;
            remainTimeText.SetActive(false);
        }
        #endregion
    }
}
