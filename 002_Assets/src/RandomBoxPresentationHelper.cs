/*
 * Runs a random box opening. It optionally builds an intro presentation on an image container over
 * the main camera, always builds a main presentation on the random box object, and then starts one
 * of them. It registers with GameSystem so its [Handler] methods receive messages: OpenRandomBox
 * starts the main presentation, and PresentationCompleted or PresentationInterrupted end the run.
 * Ending dispatches at most one PresentationEnd carrying mustComplete and unregisters the helper.
 * Only completion also restores the menu playlist and calls onComplete.
 */
using ClientMV.Presentation;
using ClientMV.Sound;
using ClientMV.UI.Shop;
using Melvezo;
using System.Collections.Generic;
using UnityEngine;
using ImageContainerOnCamera = ClientMV.UI.Shop.ImageContainerOnCamera;

public class RandomBoxPresentationHelper
{
    public const string RANDOMBOX_PREFAB_PATH = "Prefabs/Cutscene/RandomBox/RandomBoxRoot";
    public const string RANDOMBOX_NAME = "RandomBoxRoot";

    /// <summary>
    /// True from StartPresentation until the first SafeEnd, so PresentationEnd is dispatched at
    /// most once per run.
    /// </summary>
    public bool IsPlaying { get; private set; }

    private System.Action onComplete;
    private System.Action mustComplete;

    private RandomBoxIntroPresentation introPresentation;
    private RandomBoxMainPresentation mainPresentation;

    private bool skipIntro;

    /// <summary>
    /// The intro container draws at sorting order 5000 with a 720 x 1280 reference resolution.
    /// </summary>
    private readonly int openingPresentationSortingOrder = 5000;
    private readonly Vector2 screenResolution = new Vector2(720f, 1280f);

    public RandomBoxPresentationHelper(List<string> cardNames, RandomBoxCardPackData cardPackData,
        bool skipIntro, System.Action onComplete, System.Action mustComplete, bool autoPlay = true)
    {
        GameSystem.RegisterObject(this);

        this.onComplete = onComplete;
        this.mustComplete = mustComplete;
        this.skipIntro = skipIntro;

        Camera camera = Camera.main;
        // With skipIntro set, the intro is never built: introPresentation stays null and
        // StartPresentation goes straight to the main presentation.
        if (skipIntro == false)
        {
            ImageContainerOnCamera imageContainer = new ImageContainerOnCamera("BoxImageContainer",
                        camera, openingPresentationSortingOrder, screenResolution);

            introPresentation = imageContainer.ImageContainerGameObject.GetOrAddComponent<RandomBoxIntroPresentation>();
            introPresentation.Setup(cardNames, cardPackData, camera);
        }

        GameObject randomBox = GetOrCreateRandomBox();
        randomBox.SetActive(true);
        mainPresentation = randomBox.GetOrAddComponent<RandomBoxMainPresentation>();
        mainPresentation.Setup(cardNames, cardPackData);

        // With autoPlay false, both presentations are set up but stay idle until StartPresentation
        // is called.
        if (autoPlay)
        {
            StartPresentation();
        }
    }

    public void StartPresentation()
    {
        IsPlaying = true;

        if (skipIntro == true)
        {
            mainPresentation.StartPresentation();
        }
        else
        {
            introPresentation.StartPresentation();
        }
    }

    [Handler]
    void OnHandle(PresentationCompleted msg)
    {
        SafeEnd();

        SoundModule.ReturnToMenuPlaylist();
        onComplete?.Invoke();
    }

    [Handler]
    void OnHandle(PresentationInterrupted msg)
    {
        SafeEnd();
    }

    [Handler]
    private void OnHandle(OpenRandomBox msg)
    {
        mainPresentation.StartPresentation();
    }

    private void SafeEnd()
    {
        if (IsPlaying)
        {
            IsPlaying = false;

            PresentationEnd presentationEnd = new PresentationEnd();
            presentationEnd.MustComplete = mustComplete;
            presentationEnd.Dispatch();
        }

        // Unregisters even when the run was not playing.
        GameSystem.UnregisterObject(this);
    }

    /// <summary>
    /// Reuses a RandomBoxRoot child of the Root object if one exists. Otherwise it spawns the
    /// prefab from the pool under Root, or with no parent when Root is missing, then names it and
    /// sets its local x to 300. An object that is reused keeps its current position.
    /// </summary>
    private GameObject GetOrCreateRandomBox()
    {
        GameObject rootGameObject = GameObjectEx.Find("Root");
        GameObject randomBox = rootGameObject != null ? rootGameObject.FindChildByName(RANDOMBOX_NAME) : null;
        if (randomBox == null)
        {
            randomBox = EffectPrefabPool.Spawn(RANDOMBOX_PREFAB_PATH, rootGameObject != null ? rootGameObject.transform : null);

            randomBox.name = RANDOMBOX_NAME;
            randomBox.transform.localPosition = new Vector3(300, 0, 0);
        }

        return randomBox;
    }

    public class PresentationCompleted : MessageBase
    {
    }

    public class PresentationInterrupted : MessageBase
    {
    }

    public class OpenRandomBox : MessageBase
    {
    }
}
