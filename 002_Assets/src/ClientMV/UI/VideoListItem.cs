/*
 * List entry for one video. Init stores the video name, shows the localized title, loads a
 * thumbnail from a URL and sets the new-mark state. The play button then dispatches a message that
 * opens a YouTube player popup for that name.
 */
using static ClientMV.UI.Modal.ModalModule;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Sound;
using ClientMV.UI.StateSelector;


namespace ClientMV.UI
{
    public class VideoListItem : MVUIPartBehaviour
    {
        [SceneObject("./")] ClientMV.UI.StateSelector.StateSelector_V3 stateSelector = null;
        [SceneObject("./Thumbnail/Image")] WebImageHelper thumbnailImage = null;
        [SceneObject("./Text_VideoTitleName")] Text videoTitleNameText = null;
        [SceneObject("./Button_Play")] Button playButton = null;

        string videoName;

        protected override void Awake()
        {
            base.Awake();

            // Each click plays the Cancel UI sound on the button before opening the player.
            playButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Cancel, this.playButton.gameObject);
                Play();
            });
        }

        /// <summary>
        /// videoName is kept for Play, while localVideoName is only displayed. A null or empty
        /// imageUrl leaves the thumbnail as it was.
        /// </summary>
        public void Init(string videoName, string localVideoName, string imageUrl, bool isNewMark = false)
        {
            this.videoName = videoName;
            videoTitleNameText.text = localVideoName;

            if (!imageUrl.IsNullOrEmpty())
            {
                thumbnailImage.SetImageUrl(imageUrl);
            }

            stateSelector.Set(isNewMark ? "NewMarkOn" : "NewMarkOff");
        }

        void Play()
        {
            // When the popup reports completion, a close message is dispatched for it.
            new OpenYoutubePlayerPopup()
            {
                Name = videoName,
                UseFadeIn = true,
                UseFadeOut = true,
                OnComplete = () =>
                {
                    new CloseYoutubePlayerPopup().Dispatch();
                }
            }.Dispatch();
        } 
    }
}
