/*
 * Runs the first stage of the leader-acquisition cutscene: Setup resets the timeline and fills the
 * character slots with random cutscene sprites, and StartPresentation plays the timeline. When the
 * timeline fires its StartEnd action, SafeEnd dispatches ChangeToEndSequence so the helper can
 * switch to the end stage. Destruction before that point reports PresentationInterrupted instead.
 */
using System.Collections.Generic;
using UnityEngine;

using Melvezo;

using ClientMV.Presentation;
using ClientMV.AssetBundle;

public class LeaderGetStartPresentation : MonoBehaviour
{
    /// <summary>
    /// Set by Setup and cleared by StartPresentation; while set, destruction dispatches
    /// PresentationInterrupted without checking IsPlaying.
    /// </summary>
    private bool isSetup;

    public bool IsPlaying { get; private set; }

    #region Components
    private PlayableDirectorHelper directorHelper;
    private Camera cam;
    #endregion

    private void Awake()
    {
        Init();
    }

    private void OnDestroy()
    {
        SafeEnd(false);
    }

    public void Setup()
    {
        isSetup = true;
        Reset();

        // 대진 종료 연출 이미지 초기화.
        ScrambleCharacters();
    }

    public void StartPresentation()
    {
        isSetup = false;
        IsPlaying = true;
        directorHelper.Play();
    }

    public void SetCamera(bool isOn)
    {
        this.cam.gameObject.SetActive(isOn);
        this.gameObject.gameObject.SetActive(isOn);
    }

    private void Init()
    {
        this.cam = gameObject.GetComponentInChildren<Camera>();
        var tempDirectorHelper = gameObject.GetComponentInChildren<PlayableDirectorHelper>();
        this.directorHelper = tempDirectorHelper.GetOrAddComponent<PlayableDirectorHelper>();

        // Named timeline action; its float argument is ignored.
        directorHelper.ActionPool.Add("StartEnd", (float f) =>
        {
            EndPresentation();
        });

        gameObject.SetActive(false);
    }

    private void Reset()
    {
        directorHelper.Reset();
    }

    private void EndPresentation()
    {
        // SafeEnd runs before the object is hidden; a second StartEnd call finds IsPlaying false
        // and dispatches nothing.
        SafeEnd(true);
        gameObject.SetActive(false);
    }

    private void SafeEnd(bool success)
    {
        if (isSetup && !success)
        {
            new ClientMV.Presentation.LeaderGetPresentationHelper.PresentationInterrupted().Dispatch();
            return;
        }

        if (IsPlaying)
        {
            IsPlaying = false;

            if (success)
            {
                new ClientMV.Presentation.LeaderGetPresentationHelper.ChangeToEndSequence().Dispatch();
            }
            else
            {
                new ClientMV.Presentation.LeaderGetPresentationHelper.PresentationInterrupted().Dispatch();
            }
        }
    }

    // 캐릭터들 대충 섞어주기 위해서 호출함.
    private void ScrambleCharacters()
    {
        // 스프라이트 탑재
        GameObject presentationImage = Melvezo.GameObjectExtMethod.FindChild(gameObject, "512_LEADER");
        var bundleModule = Melvezo.GameSystem.FindModule<ClientMV.AssetBundle.AssetBundleModule>();
        // Every asset name in the cutscene image bundle is tried as a sprite, and names that do
        // not load are skipped.
        string[] imageNames = bundleModule.GetAllAssetNames("images/cutscene/leaderget" + ClientMV.AssetBundle.AssetBundleModule.PATCH_BUNDLE_SUFFIX, true);
        List<Sprite> imageList = new List<Sprite>();
        foreach(var imageName in imageNames)
        {
            var sprite = IxmeZa.BundleResources.Load<Sprite>("images/cutscene/leaderget/" + imageName);
            if(sprite != null)
            {
                imageList.Add(sprite);
            }
        }
        // Sprites are drawn at random without replacement, so no two slots share one. Example:
        // five slots and three sprites give the first three slots distinct random sprites and
        // leave the last two with their prefab images.
        for (int z = 0; z < presentationImage.transform.childCount; ++z)
        {
            // 덱 단위
            Transform characterTransform = presentationImage.transform.GetChild(z);
            // Each slot's image sits at the first child of its first child.
            Transform imageTransform = characterTransform.GetChild(0).GetChild(0);
            var errorImage = imageTransform.GetComponent<UnityEngine.UI.Image>();
            if (imageList.Count < 1)
            {
                continue;
            }
            var randomIndex = UnityEngine.Random.Range(0, imageList.Count);
            errorImage.sprite = imageList[randomIndex];
            imageList.RemoveAt(randomIndex);
        }
    }
}
