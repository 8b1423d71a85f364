/*
 * Plays a card level-up cutscene. It finds or builds a cutscene object under the UI root and
 * snapshots the card at its old level into a render texture, then shows the card at its new level
 * while a playable director drives the sequence. StartPresentation computes the old and new attack
 * and health, starts the render coroutine and plays the director. The director's graph messages
 * then reach the Do* handlers in turn, which reveal the real card, count the numbers up, pop the
 * gain badge and finally end the cutscene. Every step reads the stat fields set in
 * StartPresentation, and Init must have run first so that the linked objects exist.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using IxmeZa;
using ClientMV;
using static ClientMV.Data.DB;
using EvtaRel.Data;
using EvtaRel.Duel;

using DG.Tweening;
using DG.Tweening.Core;

using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.Localization;
using ClientMV.Presentation;

public class CardLevelUpPresentationModule : Module
{
    private const string DETAIL_CARD_PATH = "Prefabs/UI/Card/CARD_Detail";
    private const string UPGRADE_TOP_PATH = "Prefabs/UI/UpgradeTop";

    /// <summary>
    /// Cutscene instance named CardUpgrade_ver2. It is found under the UI Root or created once from
    /// the bundle, and then reused on later calls.
    /// </summary>
    private GameObject root;
    /// <summary>
    /// Camera.main as captured during preparation. It is hidden while the cutscene plays and
    /// restored when it ends.
    /// </summary>
    private Camera gameCamera;
    /// <summary>
    /// Camera found as "Main Camera" inside the cutscene root. It is active only while the cutscene
    /// plays.
    /// </summary>
    private Camera cam;
    private Canvas realCardCanvas;
    private PlayableDirectorHelper directorHelper;

    private GameObject detailCard;
    /// <summary>
    /// Object whose RawImage shows the card snapshot taken by CardRenderChore.
    /// </summary>
    private GameObject dummy;
    private Text attackText;
    private Text healthText;

    /// <summary>
    /// Badge under the detail card that shows the attack and health gains. ResetCardTopNumbers
    /// hides it and AnimateCardTop shows it.
    /// </summary>
    private GameObject upgradeTop;

    private CardData cardData;

    /// <summary>
    /// Stats for the old and new level. StartPresentation sets them before the render coroutine or
    /// any handler reads them.
    /// </summary>
    private int fromHealth;
    private int toHealth;
    private int fromAttack;
    private int toAttack;

    private bool isInitialized = false;
    /// <summary>
    /// Raised by EndPresentation just before the PresentationEnd message is dispatched.
    /// </summary>
    public System.Action OnLevelUpComplete;

    public override void OnRegistered()
    {
        base.OnRegistered();
        // Registration prepares the cutscene, so StartPresentation can rely on the linked objects
        // existing.
        Init();
    }
    /// <summary>
    /// Empty message dispatched when the cutscene ends, for listeners that do not hold a reference
    /// to this module.
    /// </summary>
    public class PresentationEnd : MessageBase { }

    public void Init()
    {
        // This guard turns repeat calls into no-ops, so preparation and the material swap run once
        // per module.
        if (isInitialized)
            return;

        PreparePresentation();

        RawImage image = dummy.GetComponent<RawImage>();
        // The material is replaced only when its name differs, so an already assigned world
        // material is kept.
        if(!image.material.name.Equals("CardLevelUp_creat_World"))
            image.material = BundleResources.Load<Material>("Materials/CardLevelUp_creat_World");

        isInitialized = true;
    }


    public void StartPresentation(string cardName, int fromLevel, int toLevel)
    {
        // Reset must come first: it activates the root that holds the cutscene camera, hides the
        // real card canvas and rewinds the director.
        Reset();
        SwitchCameras(usePresentationCamera: true);

        cardData = CardDataRepository.GetCardData(cardName);
        // Both levels use the same enhance table and rarity. The gap between the two values is
        // what the number count and the plus badge show.
        fromHealth = DuelCalculator.GetCharacterHpByLevel(cardData.hp, CardLevelEnhanceDataRepository.EnhanceTable, fromLevel, cardData.rarity, 0);
        toHealth = DuelCalculator.GetCharacterHpByLevel(cardData.hp, CardLevelEnhanceDataRepository.EnhanceTable, toLevel, cardData.rarity, 0);
        fromAttack = DuelCalculator.GetCharacterAttackByLevel(cardData.atk, CardLevelEnhanceDataRepository.EnhanceTable, fromLevel, cardData.rarity, 0);
        toAttack = DuelCalculator.GetCharacterAttackByLevel(cardData.atk, CardLevelEnhanceDataRepository.EnhanceTable, toLevel, cardData.rarity, 0);

        // The render coroutine writes the from-values into the stat texts, so these fields must be
        // set before it starts.
        Chore.Execute(CardRenderChore, fromLevel, toLevel);

        directorHelper.Play();
    }

    // 준비작업
    // Bundle에서 필요한 Prefab을 Load 하고, Bundle에 없다면 이미 준비된 Prefab으로 준비합니다.
    // 또한 필요한 객체들을 bundle에서 load합니다.
    private void PreparePresentation()
    {
        // Captured on every call, while the root lookup below runs only while root is still null.
        gameCamera = Camera.main;

        if (root == null)
        {
            GameObject uiRoot = GameObjectEx.Find("Root");
            if (uiRoot != null)
                root = uiRoot.FindChildByName("CardUpgrade_ver2");

            // No existing instance, so one is built from the bundle and the detail card and badge
            // prefabs are attached to it. The reuse branch expects to find these already in place.
            if (root == null)
            {
                var source = BundleResources.Load<GameObject>("Prefabs/CutScene/CardUpGrade/CardUpGrade_ver2");
                root = Object.Instantiate(source, uiRoot != null ? uiRoot.transform : null);
                root.name = "CardUpgrade_ver2";

                LinkObjects();

                RawImage image = dummy.GetComponent<RawImage>();
                if(!image.material.name.Equals("CardLevelUp_creat_World"))
                    image.material = BundleResources.Load<Material>("Materials/CardLevelUp_creat_World");

                var detailCardPrefab = BundleResources.Load<GameObject>(DETAIL_CARD_PATH);

                var upgradeTopPrefab = BundleResources.Load<GameObject>(UPGRADE_TOP_PATH);

                // The detail card goes under the canvas child RT, which CardRenderChore later uses
                // as its render target.
                detailCard = Object.Instantiate(detailCardPrefab, realCardCanvas.transform.Find("RT"));
                detailCard.transform.name = "CARD_Detail";
                detailCard.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                detailCard.transform.localScale = new Vector3(1.5f, 1.5f, 1f);

                // UpgradeTop is parented to the detail card and set as the last sibling so it
                // draws above the card's other children.
                upgradeTop = Object.Instantiate(upgradeTopPrefab, detailCard.transform);
                upgradeTop.transform.SetAsLastSibling();
                upgradeTop.transform.name = "UpgradeTop";
                attackText = detailCard.FindChild<Text>("Groups/InfoGroup/PowerText");
                healthText = detailCard.FindChild<Text>("Groups/InfoGroup/LifeText");

                // 태블릿 해상도일경우 배경이미지 스케일을 변경한다.
                GameObject backGround = root.FindChild("CardLevelUp/BackGround/LevelUp_BG");
                // A width of 1440 is the baseline. For example, a 2048-wide screen gives a ratio
                // of about 1.42 and the background grows by that factor, while a screen 1440 wide
                // or narrower leaves it unchanged. This runs only when the root is created, so the
                // scale is never applied twice.
                float ratio = Screen.currentResolution.width / 1440f;
                if (ratio > 1)
                { 
                    backGround.transform.localScale = backGround.transform.localScale * ratio;
                }
            }
            else
            {
                // Existing instance: only the references are relinked.
                LinkObjects();
            }
        }

        // Stays hidden until Reset in StartPresentation turns it on.
        root.SetActive(false);
    }

    /// <summary>
    /// Resolves references by fixed child paths inside root. If CARD_Detail is not present yet, the
    /// detail card, badge and stat texts stay unset here, so the create branch assigns them itself
    /// afterward.
    /// </summary>
    private void LinkObjects()
    {
        directorHelper = root.GetComponentInChildren<PlayableDirectorHelper>();
        realCardCanvas = root.transform.Find("Canvas").GetComponent<Canvas>();
        dummy = root.FindChild("CardLevelUp/CharacterAnimRoot/CardCharacter/Character");
        detailCard = realCardCanvas.gameObject.FindChildByName("CARD_Detail");

        if (detailCard != null)
        {
            upgradeTop = detailCard.gameObject.FindChildByName("UpgradeTop");
            attackText = detailCard.FindChild<Text>("Groups/InfoGroup/PowerText");
            healthText = detailCard.FindChild<Text>("Groups/InfoGroup/LifeText");
        }

        cam = root.FindChild<Camera>("Main Camera");
    }

    private void SwitchCameras(bool usePresentationCamera)
    {
        // If either camera is missing, neither one is touched and only an error is logged.
        if (cam == null || gameCamera == null)
        {
            Debug.LogError("Camera initialization failed");
            return;
        }

        if (usePresentationCamera)
        {
            // Both cameras are turned off before one is turned back on.
            cam.SetActive(false);
            gameCamera.gameObject.SetActive(false);

            cam.SetActive(true);
        }
        else
        {
            gameCamera.SetActive(false);
            cam.SetActive(false);
            gameCamera.SetActive(true);
        }
    }

    private void Reset()
    {
        // The canvas stays hidden until DoDummySwitch. The badge numbers get their full alpha back
        // and the badge is hidden.
        root.SetActive(true);
        realCardCanvas.SetActive(false);
        directorHelper.Reset();
        ResetCardTopNumbers();
    }

    private void EndPresentation()
    {
        // The director is paused, not stopped; Reset rewinds it at the next start.
        directorHelper.Pause();
        root.SetActive(false);
        SwitchCameras(usePresentationCamera: false);
        // The callback runs before the message is dispatched.
        OnLevelUpComplete?.Invoke();
        new PresentationEnd().Dispatch();
    }

    [Handler("DoDummySwitch")]
    private void DoDummySwitch(OnGraphStartMessage msg)
    {
        realCardCanvas.SetActive(true);
        // Scale arrives as text and is parsed with the invariant culture, so a value like 1.5
        // reads the same on any device locale. A missing key or non-numeric text throws.
        float scale = float.Parse(msg.Dictionary["Scale"], CultureInfo.InvariantCulture);
        detailCard.transform.localScale = new Vector3(scale, scale, 1);
    }

    [Handler("DoNumberAnimation")]
    private void DoNumberAnimation(OnGraphStartMessage msg)
    {
        // 숫자 애니메이션을 시작합니다.
        // 원래 Text는 숫자 변화에 따라 크기가 커지거나 작아지는데
        // 숫자 애니메이션 끝에 원래 숫자가 가지고 있던 크기로 한번에 변하게 되면 부자연스러워보입니다.
        // 따라서, 연산이 일어나는 동안에는 Text의 크기 변화에 대해 계산하지 않도록 세팅했다가,
        // 연산 종료 후 다시 크기 변화에 대해 계산하도록 해서 숫자가 커지거나 작아지는 것을 자연스럽게 고정시켜줍니다.
        AnimateNumber(healthText, fromHealth, toHealth, msg.Duration, ()=>{EnlargeText(healthText.gameObject, float.Parse(msg.Dictionary["Scale"], CultureInfo.InvariantCulture), 0.5f);});
        // Attack counts up alongside health with the same duration, and each ends with a
        // 0.5-second pop effect.
        AnimateNumber(attackText, fromAttack, toAttack, msg.Duration, ()=>{EnlargeText(attackText.gameObject, float.Parse(msg.Dictionary["Scale"], CultureInfo.InvariantCulture), 0.5f);});
    }

    [Handler("DoCardTopAppear")]
    private void DoCardTopAppear(OnGraphStartMessage msg)
    {
        // Event cards show no attack or health gain, so the badge stays hidden for them.
        if (cardData.cardType == CardType.EventCard)
            return;

        // The graph step gives the badge position as Position X and Position Y, parsed the same
        // way as Scale.
        float posX = float.Parse(msg.Dictionary["Position X"], CultureInfo.InvariantCulture);
        float posY = float.Parse(msg.Dictionary["Position Y"], CultureInfo.InvariantCulture);
        upgradeTop.GetComponent<RectTransform>().anchoredPosition = new Vector2(posX, posY);
        AnimateCardTop();
    }

    [Handler("OnCardLevelUpComplete")]
    private void OnCardLevelUpComplete(OnGraphStartMessage msg)
    {
        EndPresentation();
    }

    /// <summary>
    /// Takes the snapshot that stands in for the old-level card. The card is laid out at fromLevel
    /// and one update is awaited so the layout applies. FxRoot and Shadow are then hidden while the
    /// parent RT is rendered into the dummy's texture.
    /// </summary>
    IEnumerator CardRenderChore(int fromLevel, int toLevel)
    {
        var cardView = detailCard.GetComponent<CardViewLayout>();
        realCardCanvas.SetActive(true);
        cardView.Set(cardData, fromLevel, 0);

        yield return WaitFor.Update();

        var borderLight = detailCard.FindChildByName("BorderLight");
        var bottomCover = detailCard.FindChildByName("BottomCover");
        var fxRoot = detailCard.FindChildByName("FxRoot");
        var shadow = detailCard.FindChildByName("Shadow");

        fxRoot.SetActive(false);
        shadow.SetActive(false);

        var graphic = dummy.GetComponent<GraphicRenderTexture>();
        graphic.Target = (RectTransform)detailCard.transform.parent;
        graphic.RenderNow();

        // Effects are switched back on so the real card that DoDummySwitch reveals shows them.
        borderLight.SetActive(true);
        bottomCover.SetActive(true);
        fxRoot.SetActive(true);
        shadow.SetActive(true);

        // The card now shows toLevel, but its stat texts are overwritten with the old values so
        // DoNumberAnimation counts up from them.
        cardView.Set(cardData, toLevel, 0);

        healthText.CheckDefaultFont().text = fromHealth.ToString();
        attackText.CheckDefaultFont().text = fromAttack.ToString();

        // Hidden again until the graph reaches DoDummySwitch.
        realCardCanvas.SetActive(false);
    }

    /// <summary>
    /// Counts the text from fromNum to toNum linearly over duration, writing each integer step.
    /// Best fit, horizontal overflow and the ContentSizeAdjuster state are saved first and restored
    /// on completion, and then onComplete runs.
    /// </summary>
    private void AnimateNumber(Text text, int fromNum, int toNum, float duration, System.Action onComplete = null)
    {
        int currentNum = fromNum;

        // 숫자 포맷 변화 시에 Text의 크기 조정이 일어나지 않도록 기본 세팅을 변경해줍니다.
        var bestFit = text.resizeTextForBestFit;
        var overFlow = text.horizontalOverflow;

        // Defaults to true when there is no adjuster and is only used if one exists.
        var adjusterCache = true;
        var sizeAdjuster = text.GetComponent<ContentSizeAdjuster>();
        if (sizeAdjuster != null)
        {
            adjusterCache = sizeAdjuster.enabled;
            sizeAdjuster.enabled = false;
        }
        
        text.resizeTextForBestFit = false;
        text.horizontalOverflow = HorizontalWrapMode.Overflow;

        int beforeNum = fromNum;
        var tween = DOTween.Sequence()
            .Append(DOTween.To(() => currentNum, x => currentNum = x, toNum, duration).SetEase(Ease.Linear))
            .OnUpdate(() =>
            {
                // Text는 숫자 포맷에 따른 크기 연산이 일어납니다.
                // 따라서 숫자의 평균 자릿수가 변화할 때 Sizing을 조정해주지 않으면 Text가 넘칩니다.
                // 따라서,
                // 숫자 자릿수가 늘어나는 타이밍에 ContentSizeAdjuster의 사이징을 적용하고,
                // 늘어난 사이징에서 숫자 변화 애니메이션을 시작해줍니다.
                if (GetNumberOfDigits(currentNum) > GetNumberOfDigits(beforeNum))
                {
                    // The adjuster is on only for the update in which the digit count grows. For
                    // example, when counting 95 to 120, it is enabled on the update that reaches
                    // 100 and disabled on the next update.
                    if (sizeAdjuster != null)
                        sizeAdjuster.enabled = true;
                }
                else
                {
                    if (sizeAdjuster != null)
                        sizeAdjuster.enabled = false;
                }

                text.CheckDefaultFont().text = currentNum.ToString();

                // Kept for the next update's digit comparison.
                beforeNum = currentNum;
            })
            .OnComplete(() =>
            {
                // The original settings come back only when the tween completes.
                text.resizeTextForBestFit = bestFit;
                text.horizontalOverflow = overFlow;
                if(sizeAdjuster != null)
                    sizeAdjuster.enabled = adjusterCache;

                onComplete?.Invoke();
            });

        Holder.Add(tween);
    }

    /// <summary>
    /// Pop effect: a copy of the text is placed as a child of the text, stripped of its children
    /// and centered. It then scales to scale while its alpha fades to 0.1 over duration, and it is
    /// hidden when the fade ends.
    /// </summary>
    private void EnlargeText(GameObject original, float scale, float duration, System.Action onComplete = null)
    {
        var enlarge = Object.Instantiate(original, original.transform);
        enlarge.transform.name = "EnlargeEffect";
        enlarge.transform.ClearChildren();

        var rect = enlarge.GetComponent<RectTransform>();
        rect.pivot = new Vector2(0.5f, 0.5f);
        rect.anchorMin = new Vector2(0.5f, 0.5f);
        rect.anchorMax = new Vector2(0.5f, 0.5f);
        rect.anchoredPosition = Vector2.zero;

        var tween = DOTween.Sequence()
            .Append(enlarge.transform.DOScale(new Vector3(scale, scale, 1), duration))
            .Insert(0, enlarge.GetComponent<Text>().DOFade(0.1f, duration).OnComplete(() =>
            {
                enlarge.SetActive(false);
            }));

        // The caller's callback is attached to the whole sequence, so it runs after both the scale
        // and the fade finish.
        if (onComplete != null)
        {
            tween.OnComplete(() =>
            {
                onComplete();
            });
        }

        Holder.Add(tween);
    }

    /// <summary>
    /// Restores alpha to 1 on every text under PowerText and LifeText after AnimateCardTop faded
    /// them. Index i is used in both arrays, so LifeText needs at least as many Text children as
    /// PowerText.
    /// </summary>
    private void ResetCardTopNumbers()
    {
        var powerText = upgradeTop.FindChild("PowerText");
        var lifeText = upgradeTop.FindChild("LifeText");

        var originPows = powerText.GetComponentsInChildren<Text>();
        var originLifes = lifeText.GetComponentsInChildren<Text>();

        for(int i = 0; i < originPows.Length; ++i)
        {
            Color powColor = originPows[i].color;
            Color lifeColor = originLifes[i].color;
            powColor.a = 1;
            lifeColor.a = 1;

            originPows[i].color = powColor;
            originLifes[i].color = lifeColor;
        }

        upgradeTop.SetActive(false);
    }

    /// <summary>
    /// Shows the gain badge, with each number set to the difference; for example, attack going from
    /// 120 to 150 shows +30. Copies of both groups grow to 1.4 and fade over 0.5 s and are then
    /// destroyed. After another second the originals fade over 0.5 s, and the badge is hidden 0.6 s
    /// after that.
    /// </summary>
    private void AnimateCardTop()
    {
        upgradeTop.SetActive(true);

        var powerText = upgradeTop.FindChild("PowerText");
        var lifeText = upgradeTop.FindChild("LifeText");

        powerText.FindChild("Number").GetComponent<Text>().CheckDefaultFont().text = $"+{toAttack - fromAttack}";
        lifeText.FindChild("Number").GetComponent<Text>().CheckDefaultFont().text = $"+{toHealth - fromHealth}";

        var enlargedPower = Object.Instantiate(powerText, upgradeTop.transform);
        var enlargedLife = Object.Instantiate(lifeText, upgradeTop.transform);
        var enlargedLifeTexts = enlargedLife.GetComponentsInChildren<Text>();
        var enlargedPowTexts = enlargedPower.GetComponentsInChildren<Text>();

        // Both arrays are walked with one index, bounded by the life copy's length.
        for (int i = 0; i < enlargedLifeTexts.Length; ++i)
        {
            enlargedLifeTexts[i].DOFade(0.1f, 0.5f);
            enlargedPowTexts[i].DOFade(0.1f, 0.5f);
        }

        var originPowerTexts = powerText.GetComponentsInChildren<Text>();
        var originLifeTexts = lifeText.GetComponentsInChildren<Text>();

        enlargedLife.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.5f);
        enlargedPower.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.5f).OnComplete(() => {
            // The copies are destroyed once the power scale completes; the life scale has the same
            // 0.5 s duration.
            Object.Destroy(enlargedPower);
            Object.Destroy(enlargedLife);

            var tween = DOTween.Sequence()
            .AppendIntervalFix(1f)
            .AppendCallbackFix(
                () =>
                {
                    for (int i = 0; i < originPowerTexts.Length; ++i)
                    {
                        originPowerTexts[i].DOFade(0.1f, 0.5f);
                        originLifeTexts[i].DOFade(0.1f, 0.5f);
                    }
                })
            .AppendIntervalFix(0.6f)
            .AppendCallbackFix(() =>
            {
                upgradeTop.SetActive(false);
            });

            tween.Play();
        });
    }

    /// <summary>
    /// The digit count is capped at 4 for 1000 and above, and negatives give 0. AnimateNumber only
    /// reacts to increases, so 999 to 1000 counts as 3 to 4.
    /// </summary>
    private int GetNumberOfDigits(int num)
    {
        if (num >= 1000)
            return 4;
        else if (num >= 100)
            return 3;
        else if (num >= 10)
            return 2;
        else if (num >= 0)
            return 1;
        else
            return 0;
    }
}
