/*
 * Lists the videos of the "VideoHub" category as scrollable items. Awake wires the background and
 * the close button to a cancel sound plus Close, and it hides the template item. Initialize then
 * clones the template once per video and opens the popup.
 */
using System.Collections.Generic;
using static ClientMV.Data.DB;
using ClientMV.Sound;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Modal
{
    public class VideoHubPopup : BasePopup
    {
        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;

        [SceneObject("./Button_Close")]
        private Button closeButton;
        
        [SceneObject("./VideoItem")]
        private VideoListItem listItemSample;

        [SceneObject("./ScrollRect")]
        private ScrollRect scrollRect;
        
        protected override void Awake()
        {
            base.Awake();

            bgTrigger.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Cancel, bgTrigger.gameObject);
                Close();
            });
            closeButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Cancel, closeButton.gameObject);
                Close();
            });

            // The template serves only as the source for clones, so it stays hidden.
            listItemSample.SetActive(false);
        }

        public void Initialize()
        {
            InitScrollItem();

            Open();
        }

        private void InitScrollItem()
        {
            // Sets the content's starting Y to -50 before the items are added.
            scrollRect.content.localPosition = scrollRect.content.localPosition.OverrideY(-50);

            List<KeyValuePair<string, string>> videoList = YoutubeDataRepository.GetListByCategory("VideoHub");
            // Each pair holds a video key and a description. Every call adds fresh clones without
            // removing the earlier ones.
            foreach (KeyValuePair<string, string> info in videoList)
            {
                VideoListItem video = Instantiate(listItemSample, scrollRect.content.transform);
                video.SetActive(true);

                string youtubeKey = info.Key;
                string description = info.Value;
                string thumbnailUrl = YoutubeDataRepository.FindThumbnailUrl(youtubeKey, ClientMV.Data.YoutubeDataRepository.ThumbnailSize.Mq);

                string localVideoName = youtubeKey;

                // A video without a description is shown under its key instead of a translated
                // name.
                if (false == description.IsNullOrEmpty())
                {
                    localVideoName = LocalizationDataRepository.TranslateText(description);
                }

                video.Init(youtubeKey, localVideoName, thumbnailUrl, false);
            }
        }
    }
}
