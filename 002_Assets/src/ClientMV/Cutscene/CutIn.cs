using UnityEngine;
using UnityEngine.UI;
using AssetBundleManager = ClientMV.AssetBundle.AssetBundleManager;
using SoundModule = ClientMV.Sound.SoundModule;
using IxmeZa;
using CutsceneController = ClientMV.Cutscene.CutsceneController;
using DG.Tweening;
using ClientMV;
using Melvezo;

namespace ClientMV.Cutscene
{
    public class CutIn : MonoBehaviour
    {
        [SerializeField] UnityEngine.UI.Image image;

        static DG.Tweening.TweenCallback ctk;

        public void Initialize(string imagePath, float scale)
        {
            if (Melvezo.FeatureMatrix.Get("EnergyImageByAvatar") == 0)
            {
                AssetBundleManager.FindCosmicCubeEnergyImagePath(ref imagePath);
            }

            image.sprite = BundleResources.Load<Sprite>(imagePath);
            if (image.sprite == null)
            {
                Debug.LogWarningFormat("Can't read {0} image file.", imagePath);
                image.gameObject.SetActive(false);
            }
            image.SetNativeSize();
            image.transform.localScale = new Vector3(scale, scale, scale);

            transform.localPosition = new Vector3(0, Screen.height / 2f + image.rectTransform.rect.height / 2f);
        }

        public void PlayAppearance()
        {
            if (!image.gameObject.activeSelf)
                return;

            float durationTime = 0.5f;
            durationTime /= CutsceneController.TimeScale;

            CutsceneController.Lock("CutIn.PlayAppearance");

            CanvasGroup canvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
            canvasGroup.alpha = 0f;
            canvasGroup.DOFade(1f, durationTime / 2f);
            Tweener tweener = transform.DOLocalMoveY(0f, durationTime).OnComplete(() =>
            {
                CutsceneController.Free("CutIn.PlayAppearance");
            });
            CutsceneController.EasyAddToTweenKeeper(tweener);

            ClientMV.Sound.SoundModule.PlaySoundGroup("UI_CutIn_popup", 1);
        }

        public void PlayDisappearance()
        {
            if (!image.gameObject.activeSelf)
            {
                gameObject.DestroySelf();
                return;
            }

            float durationTime = 0.5f;
            durationTime /= CutsceneController.TimeScale;

            CutsceneController.Lock("CutIn.PlayDisappearance");

            Tweener moveTweener = transform.DOLocalMoveY(-(Screen.height / 2f + image.rectTransform.rect.height / 2f), durationTime).OnComplete(() =>
            {
                CutsceneController.Free("CutIn.PlayDisappearance");
                Destroy(gameObject);
            });
            CutsceneController.EasyAddToTweenKeeper(moveTweener);

            {
                CanvasGroup canvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
                canvasGroup.alpha = 1f;
                Tweener fadeTweener =
                    canvasGroup.DOFade(0f, durationTime / 2f)
                    .SetDelay(durationTime / 2f);
            }
        }
    }
}
