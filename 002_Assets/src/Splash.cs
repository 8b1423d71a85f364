/*
 * Runs a splash sequence timed in frames. Awake hides the StartSceneCanvas found under the root,
 * may swap its background sprite, and initializes the resolution module. Update shows the canvas
 * when frameNum is 2, which is its third call. When frameNum is 15 it creates a FirstAwake object
 * as a sibling and destroys this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Melvezo;

public partial class SplashLoader : MonoBehaviour
{
    private GameObject startSceneCanvas;
    private int frameNum;

    private void Awake()
    {
        startSceneCanvas = transform.root.FindChildByName("StartSceneCanvas").gameObject;
        startSceneCanvas.gameObject.SetActive(false);
        ChangeSplashArt();
        ClientMV.ResolutionModule.StaticInit();
    }

    private void Update()
    {
        switch (frameNum)
        {
            case 2:
                startSceneCanvas.SetActive(true);
                break;

            case 15:
                var go = new GameObject("FirstAwake", typeof(FirstAwake));
                go.transform.SetParent(transform.parent);
                Destroy(this.gameObject);
                break;
        }

        frameNum++;
    }

    private void ChangeSplashArt()
    {
        // The seasonal sprite is loaded only when this check passes, and a missing resource leaves
        // the current image.
        if (!SeasonalControlModule.VerifyDatesBeforeBundleSettle()) return;

        // 스플래시 이미지 교체
        var splashImage = Resources.Load<Sprite>($"Seasonal/Images/splash_image");
        if (splashImage != null)
        {
            startSceneCanvas.FindChild("Contents/Background/Image").GetComponent<Image>().sprite = splashImage;
        }
    }
}
