/*
 * Plays a card acquisition cutscene and reports the result to the caller. The constructor
 * registers the helper for messages and chooses one of two prefabs, depending on whether the card
 * is an event card. It then instantiates the prefab under "Root", sets up its CardGetPresentation
 * and, unless autoPlay is false, starts it. Starting hides the cached main camera. The
 * presentation later dispatches PresentationCompleted or PresentationInterrupted, which this
 * helper handles. Both handlers end through SafeEnd, which unregisters the helper and forwards
 * mustComplete in a PresentationEnd message; only completion restores the camera and playlist and
 * calls onComplete.
 */
using System;
using ClientMV.CardGetScene;
using static ClientMV.Data.DB;
using Melvezo;
using IxmeZa;
using UnityEngine;

public class CardGetPresentationHelper
{
    #region EventMessage

    public class PresentationCompleted : MessageBase
    {
    }

    public class PresentationInterrupted : MessageBase
    {
    }

    #endregion

    #region EventHandler

    /// <summary>
    /// Runs on a finished sequence. SafeEnd runs first, so PresentationEnd is dispatched and the
    /// helper unregistered before the camera is shown again and onComplete runs.
    /// </summary>
    [Handler]
    void OnHandle(PresentationCompleted msg)
    {
        this.SafeEnd();

        ClientMV.Sound.SoundModule.ReturnToMenuPlaylist(true);
        if (this.cameraCache != null)
            this.cameraCache.gameObject.SetActive(true);

        this.onComplete?.Invoke();
    }

    /// <summary>
    /// An interruption only ends the helper: the playlist, the main camera and onComplete are left
    /// as they are.
    /// </summary>
    [Handler]
    void OnHandle(PresentationInterrupted msg)
    {
        this.SafeEnd();
    }

    #endregion


    #region Private
    private Action onComplete;
    private Action mustComplete;
    private CardGetPresentation presentation;
    private Camera cameraCache = null;

    private readonly string actionPrefab = "Prefabs/Cutscene/CardGet/CardGetRoot_New_Action";
    private readonly string characterPrefab = "Prefabs/Cutscene/CardGet/CardGetRoot_New";
    #endregion

    #region Public Methods
    public CardGetPresentationHelper(string cardName, Action onComplete, Action mustComplete, bool autoPlay = true)
    {
        GameSystem.RegisterObject(this);
        // The ticket is discarded only when the combined mustComplete delegate runs. The helper
        // never calls that delegate itself; it hands it on through PresentationEnd in SafeEnd.
        var ticket = ClientMV.GyroscopeManager.IssueTicket(ClientMV.GyroscopeUseDomain.DefaultGyro);

        //프레젠테이션을 돌리면 친구덱불러오기를 풀 수 없고, 카드가 여러장일 때  제작->인벤토리  이동시 다시 제작화면으로 돌아오는 문제 발생
        mustComplete += () =>
        {
            ticket.Discard();
        };

        this.onComplete = onComplete;
        // This stores the delegate that already includes the ticket discard appended above.
        this.mustComplete = mustComplete;
        // Camera.main is read once here. If there is no main camera at this point, the camera is
        // never hidden or restored.
        this.cameraCache = Camera.main;

        var root = GameObjectEx.Find("Root");
        // Event cards get the action prefab; every other card type gets the character prefab.
        var resourcePath = (this.IsActionCard(cardName)) ? this.actionPrefab : this.characterPrefab;
        var prefab = BundleResources.Load<GameObject>(resourcePath);
        var instance = GameObject.Instantiate<GameObject>(prefab, root.transform);

        // 메인카메라에 간섭되지 않도록 순간이동.. 타임라인에 추가하면 연출마다 일일이 수정해줘야 함. 충분히 시간이 지난 후 슉 사라지기 때문에 사용에 문제 없음.
        instance.transform.localPosition = new Vector3(4000f, 0);

        this.presentation = instance.GetOrAddComponent<CardGetPresentation>();
        this.presentation.Setup(cardName);
        if (autoPlay == true)
        {
            this.StartPresentation();
        }
    }

    public bool IsPlaying { get; private set; } = false;

    public void StartPresentation()
    {
        this.IsPlaying = true;
        if (this.cameraCache != null)
            this.cameraCache.gameObject.SetActive(false);

        this.presentation.StartPresentation();
    }

    #endregion

    #region Private Methods
    // MicroSequence에 의해 시퀀스가 끝났을 때 필요한 함수
    private void SafeEnd()
    {
        // Guarded by IsPlaying, so a repeated message, or one that arrives before
        // StartPresentation, does nothing. If autoPlay is false and StartPresentation is never
        // called, the helper stays registered.
        if(this.IsPlaying == true)
        {
            this.IsPlaying = false;
            GameSystem.UnregisterObject(this);

            var presentationEnd = new ClientMV.Presentation.PresentationEnd();
            presentationEnd.MustComplete = this.mustComplete;
            presentationEnd.Dispatch();
        }
    }


    private bool IsActionCard(string cardName)
    {
        var data = CardDataRepository.GetCardData(cardName);
        return data.cardType == EvtaRel.Data.CardType.EventCard;
    }

    #endregion
}
