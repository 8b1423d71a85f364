/*
 * A sliding image banner for cutscenes. Initialize loads the sprite, scales it and places it just
 * above the screen. PlayAppearance slides it to the center while fading in. PlayDisappearance
 * slides it below the screen while fading out, then destroys the object. Each animation holds a
 * named CutsceneController lock until its move ends, and its duration shrinks as
 * CutsceneController.TimeScale grows.
 */
using ClientMV.AssetBundle;
using ClientMV.Sound;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Cutscene
{
    public partial class CutIn : MonoBehaviour
    {
        public void Initialize(string imagePath, float scale)
        {
            // When the feature value is zero, the path is passed by ref, so the lookup can replace
            // it before loading.
            if ((int)FeatureMatrix.Get("EnergyImageByAvatar") == 0)
                AssetBundleManager.FindCosmicCubeEnergyImagePath(ref imagePath);

            image.sprite = BundleResources.Load<Sprite>(imagePath);
            if (image.sprite == null)
            {
                Debug.LogWarningFormat("Can't read {0} image file.", imagePath);
                // A missing sprite hides the image. PlayAppearance then does nothing, and
                // PlayDisappearance destroys the object at once.
                image.gameObject.SetActive(false);
            }
            image.SetNativeSize();
            image.transform.localScale = new Vector3(scale, scale, scale);
            // The start height is half the screen plus half the image. On a 1080-pixel screen with
            // a 200-pixel image that is 540 + 100 = 640.
            this.transform.localPosition = new Vector3(0f, Screen.height / 2f + image.rectTransform.rect.height / 2f);
        }

        public void PlayAppearance()
        {
            if (!image.gameObject.activeSelf)
                return;

            float time = 0.5f;
            // Duration scales inversely with the cutscene speed; a TimeScale of 2 gives 0.25
            // seconds.
            time /= CutsceneController.TimeScale;
            CutsceneController.Lock("CutIn.PlayAppearance");

            var canvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            // The fade-in fills the first half of the slide.
            canvasGroup.DOFade(1, time / 2);

            var seq = transform.DOLocalMoveY(0f, time);
            seq.OnComplete(() =>
            {
                // The lock is released only when the slide finishes, so the cutscene waits for the
                // full move.
                CutsceneController.Free("CutIn.PlayAppearance");
            });
            CutsceneController.EasyAddToTweenKeeper(seq);

            SoundModule.PlaySoundGroup("UI_CutIn_popup");
        }

        public void PlayDisappearance()
        {
            if (!image.gameObject.activeSelf)
            {
                gameObject.DestroySelf();
                return;
            }

            float time = 0.5f;
            time /= CutsceneController.TimeScale;
            CutsceneController.Lock("CutIn.PlayDisappearance");

            // Mirrors the start position below the screen.
            var seq = transform.DOLocalMoveY(-(Screen.height / 2f + image.rectTransform.rect.height / 2f), time);
            seq.OnComplete(() =>
            {
                CutsceneController.Free("CutIn.PlayDisappearance");
                Destroy(gameObject);
            });
            CutsceneController.EasyAddToTweenKeeper(seq);

            var canvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
            canvasGroup.alpha = 1;
            // The fade-out is delayed by half the duration, so it fills the second half of the
            // slide.
            canvasGroup.DOFade(0, time / 2).SetDelay(time / 2);
        }
    }
}
