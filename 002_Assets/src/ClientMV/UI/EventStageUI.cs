/*
 * Shows an event stage screen. It is hidden on Awake and turns on only when an Initialize message
 * arrives. The handler then pushes a back-history entry that hides the screen again, chooses the
 * background art, fills the title and availability text, and passes the stage list to the scroll
 * view. The background is either a supplied cover texture, faded in from transparent, or the "bg"
 * and "character" sprites from a card asset bundle. The character sprite goes on a cloned child of
 * the background that is created once and reused on later messages. The availability line shows
 * weekday names when fewer than seven days are set, otherwise a local start-end range with a UTC
 * offset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Localization;
using DG.Tweening;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class EventStageUI : MVUIPartBehaviour
    {
        [SceneObject("./Background")]
        private Image background;

        [SceneObject("./Text_InitializationTime")]
        private Text resetTimeText;

        [SceneObject("./DateGroup")]
        private GameObject dateTimeGroup;

        [SceneObject("./Text_Date")]
        private Text dateText;

        [SceneObject("./Text_Title")]
        private Text titleText;

        [SceneObject("./ScrollRect")]
        private MVScrollRect scrollRect;

        /// <summary>
        /// Payload for the handler. A non-null CoverImage selects the texture path; otherwise the
        /// sprites are loaded from EventModeData.CoverImagePath.
        /// </summary>
        public class Initialize : MessageBase
        {
            public EventModeStageGroupData EventModeData { get; set; }
            public List<EventStageScrollData> StageScrollDataList { get; set; }
            public Texture2D CoverImage;
        }

        protected override void Awake()
        {
            base.Awake();

            // The panel stays hidden until the Initialize handler activates it.
            this.gameObject.SetActive(false);
        }

        [Handler]
        void Handler(Initialize msg)
        {
            this.gameObject.SetActive(true);

            var pushHistory = new UIHistoryModule.PushHistory();
            // Going back hides this panel and pops state history, undoing the activation done by
            // this handler.
            pushHistory.OnBack = () =>
            {
                this.gameObject.SetActive(false);

                new MVStateModule.PopHistory().Dispatch();
            };
            pushHistory.Dispatch();

            // The character child from an earlier message is hidden first, so a cover-texture
            // display shows no stale character art. The asset-bundle branch turns it back on.
            GameObject clonedCharacterBackground = this.background.gameObject.FindChild("image_character");
            if (clonedCharacterBackground != null)
            {
                clonedCharacterBackground.SetActive(false);
            }

            var coverImage = msg.CoverImage;
            if (coverImage != null)
            {
                // The background starts fully transparent and tweens to white over 0.1 seconds, so
                // the cover image fades in.
                var colorBefore = new Color(0, 0, 0, 0);
                background.color = colorBefore;
                background.DOColor(Color.white, 0.1f);

                // The sprite spans the whole texture with a centred pivot. For example, a 1024x512
                // texture gives an aspect ratio of 2 below.
                var sprite = Sprite.Create(coverImage, Rect.MinMaxRect(0, 0, coverImage.width, coverImage.height), Vector2.one * 0.5f);
                sprite.name = "<web>" + msg.EventModeData.Id;
                // HideAndDontSave keeps this runtime sprite out of the hierarchy and out of scene
                // saving.
                sprite.hideFlags = HideFlags.HideAndDontSave;

                this.background.GetComponent<AspectRatioFitter>().aspectRatio = sprite.textureRect.width / sprite.textureRect.height;
                this.background.sprite = sprite;
            }
            else
            {
                var eventPath = msg.EventModeData.CoverImagePath;
                var backgroundSprite = AssetBundleManager.LoadCardAsset<Sprite>(eventPath, "bg");
                // Both sizes are cast to float before dividing, so the ratio is not cut down by
                // integer division.
                this.background.GetComponent<AspectRatioFitter>().aspectRatio = (float)backgroundSprite.texture.width / (float)backgroundSprite.texture.height;
                this.background.sprite = backgroundSprite;

                // The rect is read before cloning. It sizes the clone as a square on its larger
                // side, so 1920x1080 gives 1920x1920.
                var rect = this.background.GetComponent<RectTransform>().rect;

                if (clonedCharacterBackground == null)
                {
                    // The clone is made only on the first asset-bundle display; later messages
                    // find it through FindChild and reuse it.
                    clonedCharacterBackground = this.background.gameObject.Clone("image_character");
                    clonedCharacterBackground.transform.SetParent(background.transform);

                    // The clone carries a copy of the background's tween selector. It is killed
                    // and disabled so the copy does not run those tweens on its own.
                    var selector = clonedCharacterBackground.gameObject.GetComponent<StateSelector.TweenSelector_V3>();
                    selector.KillTweens();
                    selector.enabled = false;

                    // The local transform is reset after reparenting so the clone sits exactly
                    // over the background's centre.
                    clonedCharacterBackground.transform.localPosition = Vector3.zero;
                    clonedCharacterBackground.transform.localRotation = Quaternion.identity;
                    clonedCharacterBackground.transform.localScale = Vector3.one;

                    var backgroundRect = clonedCharacterBackground.GetComponent<RectTransform>();
                    backgroundRect.SetSizeWithCurrentAnchors(Vector2.one * Mathf.Max(rect.width, rect.height));
                }
                else
                {
                    clonedCharacterBackground.SetActive(true);
                }

                var characterSprite = AssetBundleManager.LoadCardAsset<Sprite>(eventPath, "character");
                clonedCharacterBackground.GetComponent<AspectRatioFitter>().aspectRatio = (float)characterSprite.texture.width / (float)characterSprite.texture.height;
                var characterImage = clonedCharacterBackground.GetComponent<Image>();
                characterImage.sprite = characterSprite;
            }

            this.titleText.SetTextTranslator(msg.EventModeData.TitleKey);

            // Fewer than seven days means play is limited to certain weekdays. A full week falls
            // through to the start/end date display.
            if (msg.EventModeData.AvailableDayOfWeekSet.Count < 7)
            {
                this.dateTimeGroup.SetActive(true);

                // Day names come from the target language's culture. The code indexes DayNames by
                // the day's integer value, and index 0 is Sunday.
                var targetCulture = new CultureInfo(LocalizationDataRepository.TargetLanguage.ToLocaleCode());
                var builder = new System.Text.StringBuilder();
                builder.Append("<Color=#ffd300>");
                // Each name is followed by ", ", and the trailing pair is removed after the loop.
                foreach (var day in msg.EventModeData.AvailableDayOfWeekSet)
                {
                    var text = targetCulture.DateTimeFormat.DayNames[(int)day];
                    builder.Append(text);
                    builder.Append(", ");
                }

                // 마지막쉼표 지우기
                builder.Remove(builder.Length - 2, 2);
                builder.Append("</Color>");

                // If the format key has no translation, the coloured day list is shown alone;
                // otherwise the list fills {0} of the format.
                var textFormat = LocalizationDataRepository.TranslateText("Text/EventMode/AvailableDayOfWeek");
                if (textFormat.IsNullOrEmpty())
                {
                    this.dateText.text = builder.ToString();
                }
                else
                {
                    this.dateText.text = string.Format(textFormat, builder.ToString());
                }

                // A language-specific font is set because the day names are localized.
                this.dateText.font = FontManager.FindFont(LocalizationDataRepository.TargetLanguage, FontPurpose.Other);
            }
            else
            {
                if (msg.EventModeData.StartTime != null && msg.EventModeData.EndTime != null)
                {
                    var utcNow = DateTime.UtcNow;
                    // This is midnight at the start of the next UTC day. ToLocalTime treats its
                    // Unspecified kind as UTC, so the difference holds the local offset's hour
                    // part. For example, UTC+9 gives 9, shown as "+9", while negative offsets
                    // already carry their own minus sign.
                    var nextServerDate = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day) + TimeSpan.FromDays(1);
                    var nextServerDateOnLocal = nextServerDate.ToLocalTime();
                    var diffHour = (nextServerDateOnLocal - nextServerDate).Hours;
                    var diffHourText = diffHour < 0 ? diffHour.ToString() : "+" + diffHour;

                    // "hh:mm tt" gives a 12-hour clock with the current culture's AM/PM
                    // designator.
                    var startTimeOnLocal = msg.EventModeData.StartTime.Value.ToLocalTime().ToString("yyyy.MM.dd hh:mm tt");
                    var endTimeOnLocal = msg.EventModeData.EndTime.Value.ToLocalTime().ToString("yyyy.MM.dd hh:mm tt");

                    this.dateTimeGroup.SetActive(true);
                    this.dateText.CheckDefaultFont().text = string.Format("{0}  -  {1} (UTC {2})", startTimeOnLocal, endTimeOnLocal, diffHourText);
                }
                else
                {
                    // Without both a start and an end time, no date is shown.
                    this.dateTimeGroup.SetActive(false);
                }
            }

            // The reset time is the same fixed string for every language.
            this.resetTimeText.CheckDefaultFont().text = "AM 06:00";
            this.scrollRect.SetData(msg.StageScrollDataList);
        }
    }
}
