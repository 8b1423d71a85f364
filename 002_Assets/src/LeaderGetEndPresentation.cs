/*
 * Runs the second stage of the leader-acquisition cutscene: Setup fills the leader's image, name,
 * title and description and preloads effect pools, and StartPresentation plays the timeline and
 * schedules the leader effects. The timeline calls back through named actions: one reveals the
 * full-screen input button, another fades in the info panel and starts a 20.0f delayed auto-close
 * plus a looping prompt. Ending by tap, by the select button or by the timer goes through
 * EndPresentation, which reports PresentationCompleted, while destruction reports
 * PresentationInterrupted. isSetup and IsPlaying together decide which message SafeEnd sends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Melvezo;

using IxmeZa;

using ClientMV.Presentation;
using ClientMV;

public class LeaderGetEndPresentation : MonoBehaviour
{
    /// <summary>
    /// True between Setup and StartPresentation; while set, a non-success SafeEnd reports an
    /// interruption and returns without touching IsPlaying or the tweens.
    /// </summary>
    private bool isSetup;

    public bool IsPlaying { get; private set; }

    #region Components
    private PlayableDirectorHelper directorHelper;
    private Camera cam;

    private UnityEngine.UI.Button inputGo; //< input button
    private GameObject infoRoot; //< info parent
    private GameObject infoOverlay; //< BG overlay
    private GameObject leaderImageGo;
    private GameObject leaderAnchorGo;
    private GameObject leaderRearEffectLayer;
    private UnityEngine.UI.Button leaderSelectButton;

    private UnityEngine.UI.Text touchToProceedText;
    #endregion

    #region Options
    private string targetLeaderName;
    #endregion

    /// <summary>
    /// Both tweens are created in InfoAppear and are killed and cleared in SafeEnd, so a closed
    /// presentation neither fires the auto-close nor keeps looping the prompt fade.
    /// </summary>
    private Tween endCountDown;
    /// <summary>
    /// Anchor y without the screen-ratio offset; Reset restores it so a repeated Setup does not
    /// stack offsets.
    /// </summary>
    private float anchorDefaultY;
    private Tween proceedTextTween;
    private Sprite leaderSprite;

    /// <summary>
    /// Effect instances spawned by AddEffects; Reset destroys them so a new Setup starts without
    /// leftovers.
    /// </summary>
    private List<GameObject> tempEffects = new List<GameObject>();

    private void Awake()
    {
        Init();
    }

    private void OnDestroy()
    {
        SafeEnd(false);
    }

    /// <summary>
    /// Reset runs before AdjustScreenRatio so the anchor is back at its default y before the offset
    /// is read and added again.
    /// </summary>
    public void Setup(string leaderName)
    {
        isSetup = true;
        Reset();
        targetLeaderName = leaderName;
        AdjustScreenRatio();

        // Kept in a field so LinkCharacterSprite can apply the same sprite to effects spawned
        // later.
        leaderSprite = ClientMV.AssetBundle.AssetBundleManager.TryLoadHqCardImageAsset(targetLeaderName);
        Image leaderImage = (Image)transform.gameObject.FindChildByName(typeof(Image), "LeaderImage");
        leaderImage.sprite = leaderSprite;
        Image leaderImageGlow = (Image)transform.gameObject.FindChildByName(typeof(Image), "LeaderImageGlow");
        leaderImageGlow.sprite = leaderSprite;
        Text nameText = (Text)transform.gameObject.FindChildByName(typeof(Text), "NameText");
        Text descText = (Text)transform.gameObject.FindChildByName(typeof(Text), "DescriptionText");
        Text titleText = (Text)transform.gameObject.FindChildByName(typeof(Text), "LeaderTitleText");
        string titleLocalizationKey = titleText.transform.GetComponent<ClientMV.Localization.TextTranslator>().Key;
        ClientMV.Data.LeaderData leaderData = ClientMV.Data.DB.LeaderDataRepository.Find(targetLeaderName);
        EvtaRel.Data.CardData cardData = ClientMV.Data.DB.CardDataRepository.GetCardData(targetLeaderName);

        touchToProceedText = (Text)transform.gameObject.FindChildByName(typeof(Text), "TouchToProceedText");
        touchToProceedText.gameObject.SetActive(false);

        nameText.SetTextTranslator(cardData.currentAliasKey);

        //< Workaround to translate texts under controlled ways (to avoid text length issues)
        titleText.enabled = false;
        // Both texts stay disabled while their translators are set, and they are re-enabled
        // together after the title key is applied.
        descText.enabled = false;
        // When the description key exists it is translated with the leader's trigger values as
        // arguments, and a marker suffix is appended if the trigger is not implemented; otherwise
        // the text is emptied and the translator cleared so no stale description remains.
        if (ClientMV.Data.DB.LocalizationDataRepository.Contains(leaderData.DescKey))
        {
            List<string> triggerTexts = ClientMV.Data.DB.LeaderDataRepository.GetLeaderTriggerValue(targetLeaderName);
            descText.SetTextTranslator(leaderData.DescKey, triggerTexts.ToArray());
            if (ClientMV.Data.DB.TriggerDataRepository.IsImplemented(leaderName) == false)
            {
                descText.text = descText.text + " (미구현)";
            }
        }
        else
        {
            ClientMV.Localization.FontManager.CheckDefaultFont(descText).text = string.Empty;
            descText.SetTextTranslator(string.Empty);
        }

        titleText.SetTextTranslator(titleLocalizationKey);
        titleText.enabled = true;
        descText.enabled = true;

        // Pools are prepared during Setup so AddEffects can spawn from them once the presentation
        // plays.
        PrepareEffects();
    }

    public void StartPresentation()
    {
        // Clearing isSetup first means any interruption from now on is reported through the
        // IsPlaying branch of SafeEnd.
        isSetup = false;
        IsPlaying = true;

        // Init left the object inactive, so it is shown here before the timeline plays.
        gameObject.SetActive(true);

        directorHelper.Play();
        AddEffects();
    }

    /// <summary>
    /// The camera and this whole root are toggled together; the helper's ChangeCamera handler calls
    /// this with false whenever another view is chosen.
    /// </summary>
    public void SetCamera(bool isOn)
    {
        cam.gameObject.SetActive(isOn);
        gameObject.SetActive(isOn);
    }

    private void Init()
    {
        this.cam = gameObject.GetComponentInChildren<Camera>();
        var tempDirectorHelper = gameObject.GetComponentInChildren<PlayableDirectorHelper>();
        this.directorHelper = tempDirectorHelper.GetOrAddComponent<PlayableDirectorHelper>();
        inputGo = (UnityEngine.UI.Button)gameObject.FindChild(typeof(UnityEngine.UI.Button), "Input");
        infoRoot = gameObject.FindChild("InfoGroup");
        infoOverlay = gameObject.FindChild("BgMultiply");
        leaderImageGo = gameObject.FindChild("LeaderImage");
        leaderAnchorGo = gameObject.FindChild("LeaderAnchor");
        leaderRearEffectLayer = gameObject.FindChild("RearEffectLayer");
        leaderSelectButton = (UnityEngine.UI.Button)transform.gameObject.FindChildByName(typeof(UnityEngine.UI.Button), "LeaderSelectButton");
        // The button is made non-interactable at once to block repeat taps. The deck is then
        // submitted with the current card names and this leader; a confirmation dialogue opens on
        // success and the button is re-enabled on failure. EndPresentation runs right after the
        // submit call, without waiting for either callback.
        leaderSelectButton.onClick.AddListener(() =>
        {
            leaderSelectButton.interactable = false;

            var deckModule = Melvezo.GameSystem.FindModule<ClientMV.DeckModule>();
            deckModule.SubmitDeckList(deckModule.CurrentDeckIndex, deckModule.CurrentDeckInfo.Cards.Select(cardInfo => cardInfo.CardName).ToList<string>(), EvtaRel.EnumImpl<EvtaRel.LeaderName>.FromRawValue(targetLeaderName), () =>
            {
                var message = new ClientMV.UI.Modal.ModalModule.OpenDialogueMessage();
                message.Description = string.Format(ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/ChangeLeader"), ClientMV.UI.DeckInfoEx.GetDisplayName(deckModule.CurrentDeckInfo), ClientMV.Data.DB.LocalizationDataRepository.TranslateText(ClientMV.Data.DB.CardDataRepository.GetCardData(targetLeaderName).currentAliasKey));
                message.ConfirmText = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                message.Dispatch();
            }, () =>
            {
                Debug.Log("Submit has been failed");
                leaderSelectButton.interactable = true;
            });

            EndPresentation();
        });

        // Actions are registered by name in the director helper's pool and each takes a float;
        // InfoAppear uses it as its fade duration, while Clickable ignores it.
        directorHelper.ActionPool.Add("Clickable", (float x) =>
        {
            inputGo.gameObject.SetActive(true);
        });

        directorHelper.ActionPool.Add("InfoAppear", InfoAppear);

        //< Add call to go back to main menu
        inputGo.onClick.AddListener(EndPresentation);

        RectTransform leaderAnchorRectTransform = leaderAnchorGo.GetComponent<RectTransform>();
        // Captured once in Awake, before any Setup offset, as the anchor's base height.
        anchorDefaultY = leaderAnchorRectTransform.anchoredPosition.y;
        gameObject.SetActive(false);
    }

    private void Reset()
    {
        directorHelper.Reset();
        inputGo.gameObject.SetActive(false);
        RectTransform leaderAnchorRectTransform = leaderAnchorGo.GetComponent<RectTransform>();
        leaderAnchorRectTransform.anchoredPosition = leaderAnchorRectTransform.anchoredPosition.OverrideY(anchorDefaultY);
        foreach (var targetGO in tempEffects)
        {
            Destroy(targetGO);
        }
        tempEffects.Clear();
    }

    private void EndPresentation()
    {
        // The object is hidden first, then SafeEnd reports completion. Because isSetup is false
        // after StartPresentation, a second call, such as a tap after the timer, finds IsPlaying
        // false and sends nothing more.
        gameObject.SetActive(false);
        SafeEnd(true);
    }

    private void SafeEnd(bool success)
    {
        // Example: destroying the object after Setup but before StartPresentation gives isSetup
        // true and success false, so PresentationInterrupted is sent even though nothing was
        // playing.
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
                new ClientMV.Presentation.LeaderGetPresentationHelper.PresentationCompleted().Dispatch();
            }
            else
            {
                new ClientMV.Presentation.LeaderGetPresentationHelper.PresentationInterrupted().Dispatch();
            }
        }

        // Tweens are killed only if still playing, and the references are dropped either way, so a
        // later SafeEnd (from OnDestroy, for example) skips them.
        if (endCountDown != null)
        {
            if (endCountDown.IsPlaying())
            {
                endCountDown.Kill();
            }

            endCountDown = null;
        }

        if (proceedTextTween != null)
        {
            if (proceedTextTween.IsPlaying())
            {
                proceedTextTween.Kill();
            }

            proceedTextTween = null;
        }
    }

    private void InfoAppear(float duration)
    {
        if (infoRoot == null)
        {
            return;
        }

        infoRoot.SetActive(true);
        var infoRootGroup = infoRoot.GetComponent<CanvasGroup>();
        infoRootGroup.alpha = 0;
        infoRootGroup.DOFade(1.0f, duration);

        infoOverlay.SetActive(true);
        var overlayGroup = infoOverlay.GetComponent<CanvasGroup>();
        overlayGroup.alpha = 0;
        overlayGroup.DOFade(1.0f, duration);

        // The select button fades in with the rest but is hidden again while the state module
        // reports Duel, so it is not offered during a duel.
        this.leaderSelectButton.SetActive(true);
        var selectButtonGroup = this.leaderSelectButton.GetOrAddComponent<CanvasGroup>();
        selectButtonGroup.alpha = 0;
        selectButtonGroup.DOFade(1.0f, duration);
        MVStateModule eModuleState = Melvezo.GameSystem.FindModule<MVStateModule>();
        if (eModuleState != null && eModuleState.CurrentState == MVStateModule.State.Duel)
        {
            this.leaderSelectButton.SetActive(false);
        }

        // Auto-close: if nothing has ended the presentation by the time this delayed call fires,
        // it ends as completed; SafeEnd kills it when the presentation ends earlier.
        endCountDown = 20.0f.DelayedCallFix(() =>
        {
            EndPresentation();
        });
        PlayProceedText();
    }

    private void AdjustScreenRatio()
    {
        // Height over width, so a taller portrait screen gives a larger ratio. Example: 2400 by
        // 1080 gives 2.222, which is above 1.8, so the anchor moves up by 570 × (2.222 − 1.78) ≈
        // 252 units; 1920 by 1080 gives 1.778 and no change.
        float aspectRatio = (float)ClientMV.ResolutionModule.DeviceHeight / (float)ClientMV.ResolutionModule.DeviceWidth;

        // high ratio screen
        if (aspectRatio > 1.8f)
        {
            float adjustValue = 570.0f * (aspectRatio - 1.78f);

            RectTransform leaderAnchorRectTransform = leaderAnchorGo.GetComponent<RectTransform>();
            anchorDefaultY = leaderAnchorRectTransform.anchoredPosition.y;
            leaderAnchorRectTransform.anchoredPosition = leaderAnchorRectTransform.anchoredPosition.OverrideY(anchorDefaultY + adjustValue);
        }
    }

    private void PrepareEffects()
    {
        ClientMV.Data.CardPresentationData cardPresentationData = ClientMV.Data.DB.CardDataRepository.GetCardPresentationData(targetLeaderName);
        if (cardPresentationData == null)
        {
            return;
        }

        ClientMV.Data.LeaderPresentationData effectData = cardPresentationData.LeaderPresentationData;
        if (effectData == null)
        {
            return;
        }

        // Only the keys LeaderGetEffect0 to LeaderGetEffect2 are checked, and missing keys are
        // skipped.
        for (int i = 0; i < 3; i++)
        {
            string keyword = "LeaderGetEffect" + i;

            if (effectData.EffectPrefab.ContainsKey(keyword) == true)
            {
                ClientMV.Data.TriggerPrefab triggerPrefab = effectData.EffectPrefab[keyword];
                ClientMV.Presentation.EffectPrefabPool.PreparePool(triggerPrefab.Prefab);
            }
        }
    }

    private void AddEffects()
    {
        ClientMV.Data.CardPresentationData cardPresentationData = ClientMV.Data.DB.CardDataRepository.GetCardPresentationData(targetLeaderName);
        if (cardPresentationData == null)
        {
            return;
        }

        ClientMV.Data.LeaderPresentationData effectData = cardPresentationData.LeaderPresentationData;
        if (effectData == null)
        {
            return;
        }

        // 리더 이미지
        float rawleaderScale = effectData.TryGetEffectTiming("BattleLineLeaderScale", 1.0f);
        // The leader image scale comes from the effect data under BattleLineLeaderScale, falls
        // back to 1.0, and is applied before any effect spawns.
        var imageRT = leaderImageGo.GetComponent<RectTransform>();
        imageRT.localScale = Vector3.one * rawleaderScale;

        // keyword is declared inside the loop body, so each delayed callback sees its own key
        // rather than the last loop value; a missing timing defaults to 0.
        for (int i = 0; i < 3; i++)
        {
            string keyword = "LeaderGetEffect" + i;
            float timing = effectData.TryGetEffectTiming(keyword, 0.0f);

            timing.DelayedCallFix(() =>
            {
                if (effectData.EffectPrefab.ContainsKey(keyword) == true)
                {
                    ClientMV.Data.TriggerPrefab triggerPrefab = effectData.EffectPrefab[keyword];
                    var temptransform = this.leaderImageGo.transform;
                    // Unknown locations fall through the default label to the leader image, which
                    // is also the initial value.
                    switch (triggerPrefab.EffectLocation)
                    {
                        default:
                        case ClientMV.Data.EffectPosition.BattlelineLeaderImage:
                            temptransform = this.leaderImageGo.transform;
                            break;
                        case ClientMV.Data.EffectPosition.BattlelineLeaderAnchor:
                            temptransform = this.leaderAnchorGo.transform;
                            break;
                        case ClientMV.Data.EffectPosition.BattlelineLeaderRearEffect:
                            temptransform = this.leaderRearEffectLayer.transform;
                            break;
                    }
                    // Effect types other than ParticleSystem and Timeline spawn nothing; spawned
                    // objects get the leader sprite and are kept for Reset to destroy.
                    switch (triggerPrefab.EffectType)
                    {
                        case ClientMV.Data.EffectType.ParticleSystem:
                            {
                                GameObject tempGO = ClientMV.CommonTools.EffectTool.PlayOnce(triggerPrefab.Prefab, temptransform, false);
                                this.LinkCharacterSprite(tempGO.gameObject);
                                tempEffects.Add(tempGO);
                            }
                            break;
                        case ClientMV.Data.EffectType.Timeline:
                            {
                                GameObject tempGO = ClientMV.CommonTools.DirectorTool.PlayOnce(triggerPrefab.Prefab, temptransform).gameObject;
                                this.LinkCharacterSprite(tempGO.gameObject);
                                tempEffects.Add(tempGO);
                            }
                            break;
                    }
                }
            });
        }
    }

    private void PlayProceedText()
    {
        touchToProceedText.gameObject.SetActive(true);
        // Fades to full alpha over 0.8 and yoyos back indefinitely (-1 loops) until SafeEnd kills
        // it.
        proceedTextTween = touchToProceedText.DOFade(1, 0.8f).SetLoops(-1, LoopType.Yoyo);
    }

    // 연출 리더 이미지에 effect를 링크 시키는 함수
    private void LinkCharacterSprite(GameObject go)
    {
        var targetContainer = go.GetComponent<ClientMV.Presentation.MainTextureTargetContainer>();
        if(targetContainer == null)
        {
            return;
        }
        targetContainer.Apply(this.leaderSprite);
    }
}
