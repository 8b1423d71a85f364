/*
 * Shows a narration panel during a cutscene. Initialize sets its text, font, box color and screen
 * location; PlayAppearance slides it in from off-screen, and PlayDisappearance slides it back out
 * and destroys it. Each slide holds a named lock on CutsceneController until its tween finishes,
 * so the cutscene waits for the motion. Initialize must run before PlayAppearance because it sets
 * both positions the slides use, and a box can be shown only once because disappearing destroys
 * it.
 */
using ClientMV.Data;
using ClientMV.Localization;
using DG.Tweening;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Cutscene
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// 내레이션을 출력하는 객체입니다. 대화의 Narration 대사 Take에 사용됩니다.
    /// </summary>
    public class NarrationBox : MonoBehaviour
    {
        [SceneObject("./Box")]
        private Image boxColor;
        [SceneObject("./Text")]
        private Text text;
        [SceneObject("./Text")]
        private RectTransform textRectTransform;
        [SceneObject("./Text")]
        private ContentSizeAdjuster sizeAdjuster;

        private Vector3 templatePosition;
        private Vector3 offscreenPosition;

        private void Awake()
        {
            // Registers with GameSystem on creation and starts hidden until PlayAppearance
            // activates it.
            GameSystem.RegisterObject(this, null);
            this.SetActive(false);
        }

        private void OnDestroy()
        {
            // Unregistering happens only while GameSystem still reports itself initialized.
            if(GameSystem.IsInitialized)
            {
                GameSystem.UnregisterObject(this, null);
            }
        }


        public void Initialize(NarrationLocation location, string narrateText, string color)
        {
            var targetLanguage = LocalizationDataRepository.TargetLanguage;

            var fontParser = text.CheckDefaultFont();
            // FontManager adjusts the raw text for the comic font and target language. The speech
            // bubble font template for that language then sets face, style, size and line spacing.
            fontParser.text = FontManager.Fix(narrateText, FontPurpose.Comics, targetLanguage);

            var fontSetting = SpeechBubble.FontSetting.GetTemplate(targetLanguage);
            TextTranslatorEx.SetText(text, targetLanguage, fontSetting.FontEnum, fontSetting.FontStyle, fontSetting.FontSize, fontSetting.LineSpacing);

            var rectTransform = GetComponent<RectTransform>();

            // Only yellow, white, red and grey are recognised. Null or any other string logs a
            // warning and falls back to yellow, and since the match is case-sensitive, "Red" also
            // ends up yellow.
            if (color != null)
            {
                switch (color)
                {
                    case "yellow":
                        boxColor.color = Color.yellow;
                        break;
                    case "white":
                        boxColor.color = Color.white;
                        break;
                    case "red":
                        boxColor.color = Color.red;
                        break;
                    case "grey":
                        boxColor.color = Color.grey;
                        break;
                    default:
                        Debug.LogWarning(string.Format("NarrationBox - {0}에 해당하는 color가 없습니다.", color));
                        boxColor.color = Color.yellow;
                        break;
                }
            }
            else
            {
                Debug.LogWarning(string.Format("NarrationBox - {0}에 해당하는 color가 없습니다.", color));
                boxColor.color = Color.yellow;
            }

            // Caps the size the text adjuster may grow to at 480 by 160.
            sizeAdjuster.MaxSize = new Vector2(480, 160);

            // Each location fixes an on-screen resting point and an off-screen start point to one
            // side. Top rests at (60, 400) and starts from (-240, 400), and Center starts 400
            // units left at (-400, 20). Bottom rests at (-60, -360) and enters from the right at
            // (240, -360). The text pivot follows the side: left for Top, centre for Center, right
            // for Bottom.
            switch (location)
            {
                case NarrationLocation.Top:
                    // NarrationBox
                    templatePosition = new Vector3(60, 400);
                    offscreenPosition = templatePosition + (Vector3.left * 300);
                    rectTransform.SetLocalPositionY(100);

                    // Text
                    text.alignment = TextAnchor.UpperCenter;
                    textRectTransform.anchorMin = new Vector2(0, 1);
                    textRectTransform.anchorMax = new Vector2(0, 1);
                    textRectTransform.pivot = new Vector2(0, 1);
                    break;
                case NarrationLocation.Center:
                    // NarrationBox
                    templatePosition = new Vector3(0, 20);
                    offscreenPosition = templatePosition + (Vector3.left * 400);
                    rectTransform.SetLocalPositionY(200);

                    // Text
                    text.alignment = TextAnchor.UpperCenter;
                    textRectTransform.anchorMin = new Vector2(0.5f, 1);
                    textRectTransform.anchorMax = new Vector2(0.5f, 1);
                    textRectTransform.pivot = new Vector2(0.5f, 1);
                    break;
                case NarrationLocation.Bottom:
                    // NarrationBox
                    templatePosition = new Vector3(-60, -360);
                    offscreenPosition = templatePosition + (Vector3.right * 300);
                    rectTransform.SetLocalPositionY(300);

                    // Text
                    text.alignment = TextAnchor.UpperCenter;
                    textRectTransform.anchorMin = new Vector2(1, 1);
                    textRectTransform.anchorMax = new Vector2(1, 1);
                    textRectTransform.pivot = new Vector2(1, 1);
                    break;
            }

        }

        public void PlayAppearance()
        {
            float duration = CutsceneDataRepository.PresentationData.CharacterBoxAppearDuration;
            // Dividing by the cutscene time scale keeps the slide in step with playback speed, so
            // 0.4 seconds at TimeScale 2 becomes 0.2.
            duration /= CutsceneController.TimeScale;

            Ease ease = CutsceneDataRepository.PresentationData.CharacterBoxAppearEase;
            // This lock name must match the one passed to Free in the completion callback, or the
            // lock is never released.
            CutsceneController.Lock("NarrationBox.PlayAppearance");
            transform.localPosition = offscreenPosition;
            this.SetActive(true);

            transform.DOLocalMove(templatePosition, duration)
                .SetEase(ease)
                .OnComplete(() =>
                {
                    CutsceneController.Free("NarrationBox.PlayAppearance");
                });
        }

        public void PlayDisappearance()
        {
            float duration = CutsceneDataRepository.PresentationData.CharacterBoxDisappearDuration;
            duration /= CutsceneController.TimeScale;

            CutsceneController.Lock("NarrationBox.PlayDisappearance");
            // Starts the exit from the resting point regardless of where the box currently sits.
            transform.localPosition = templatePosition;
            transform.DOLocalMove(offscreenPosition, duration)
                .SetEase(Ease.InQuart)
                .OnComplete(() =>
                {
                    CutsceneController.Free("NarrationBox.PlayDisappearance");
                    // Destroying the object after freeing the lock triggers OnDestroy and its
                    // unregistration.
                    GameObject.Destroy(this.gameObject);
                });
        }
    }
}
