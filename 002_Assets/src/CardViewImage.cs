/*
 * Shows a card as a pre-rendered texture on a RawImage, with optional shadow, glow, back side,
 * loading overlay, grayscale effect and watch marker. Set looks up view data for the card and view
 * type and refreshes the ability-tag label. It issues a render request only when the card name,
 * view key or level has changed, and shows the loading overlay if no texture comes back at once.
 * The ReplyHandler coroutine later assigns the texture and fades the overlay out, dropping replies
 * for any card other than the last one rendered. Glow and shadow visibility combine the caller's
 * request with the HandGlowing graphics setting, which is read in Awake and refreshed by the
 * config broadcast; a language change re-requests the render from the cached data.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using ClientMV;
using ClientMV.Localization;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections;

[ExecuteInEditMode]
public class CardViewImage : CardView
{
    /// <summary>
    /// Set may switch this from Compact or Hand to the Blitz variants, and the switch is stored, so
    /// it lasts for every later call.
    /// </summary>
    [SerializeField]
    private CardViewType viewType;
    [SceneObject("./Shadow")]
    private Image shadow;
    [SceneObject("./Glow")]
    private Image glow;
    [SceneObject("./Image")]
    private RawImage image;
    [SceneObject("./Image")]
    private UIEffect effect;
    [SceneObject("./Loading")]
    private RawImage loading;
    [SceneObject("./BackSide")]
    private Image backSide;
    /// <summary>
    /// Found in Awake and may be null; VisibleWatchMarker still records the requested state when it
    /// is.
    /// </summary>
    private Image watchedCardMarker;

    private Text attackInfoText;
    /// <summary>
    /// These hold what the caller asked for, kept apart from the config-driven enabled flags so
    /// either side can change without losing the other.
    /// </summary>
    private bool visibleShadow;
    private bool visibleGlow;
    private bool visibleWatchMarker;

    private bool glowEnabled;
    private bool shadowEnabled;

    /// <summary>
    /// Starts at -1 so the first Set counts as a change for any level other than -1.
    /// </summary>
    private int levelTemp = -1;
    /// <summary>
    /// The last data and view data actually rendered; the reply handler and the language handler
    /// both rely on them.
    /// </summary>
    private CardData dataTemp;
    private CardViewData viewDataTemp;

    /// <summary>
    /// Full-texture UVs, because each render result is a whole texture.
    /// </summary>
    private static Rect defaultRect = new Rect(Vector2.zero, Vector2.one);
    private Tweener glowTween;
    private Tweener grayscaleTween;

    /// <summary>
    /// Updated on every Set, unlike dataTemp, which changes only when a new render is requested.
    /// </summary>
    protected CardData Data;
    protected int Level;

    public override CardViewType ViewType
    {
        get
        {
            return viewType;
        }
    }

    [ShowInInspector]
    public override bool IsGrayscale
    {
        // During a grayscale-off tween this stays true until the tween completes.
        get { return effect != null && effect.UseGrayscale; }
        set
        {
            if (effect)
            {
                SetGrayscale(value);
            }
        }
    }

    [ShowInInspector]
    public override bool IsBackSide
    {
        get { return backSide != null && backSide.IsActive(); }
        set
        {
            if (backSide)
            {
                backSide.SetActive(value);
            }
        }
    }

    [ShowInInspector]
    public override bool VisibleShadow
    {
        // Returns the requested state, not whether the object is active; with HandGlowing off it
        // can be true while the shadow is hidden.
        get { return shadow != null && this.visibleShadow; }
        set
        {
            this.visibleShadow = value;
            if (shadow)
            {
                // Shown only if both requested and enabled by config.
                shadow.SetActive(value && shadowEnabled);
            }
        }
    }

    [ShowInInspector]
    public override bool VisibleGlow
    {
        get { return glow != null && this.visibleGlow; }
        set
        {
            this.visibleGlow = value;
            if (glow)
            {
                glow.SetActive(value && glowEnabled);
            }
        }
    }

    [ShowInInspector]
    public override bool VisibleWatchMarker
    {
        get { return this.visibleWatchMarker; }
        set
        {
            this.visibleWatchMarker = value;
            if (watchedCardMarker == null) return;
            watchedCardMarker.gameObject.SetActive(this.visibleWatchMarker);
        }
    }

    public bool IsLoading
    {
        get { return loading != null && loading.IsActive(); }
    }

    protected override void Awake()
    {
        base.Awake();

        // Glow and shadow share the single HandGlowing setting.
        bool isHandGlowingEnabled = GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.HandGlowing).GetValueBool();
        this.glowEnabled = isHandGlowingEnabled;
        this.shadowEnabled = isHandGlowingEnabled;
        this.attackInfoText = this.transform.FindChildByName<Text>("AttackInfoText");
        this.watchedCardMarker = transform.FindChildByPath<Image>("MyCardMarking/Icon_ShowMyCard");
    }


    public override void Set(CardData data, int level = 1, int aIPenaltyAddStatRatioAIPenalty = 0)
    {
        // The remap runs before the view-data lookup, so the lookup below uses the Blitz view
        // type.
        if (new IsBlitzMode().Query(null))
        {
            if (this.viewType == CardViewType.Compact)
            {
                this.viewType = CardViewType.BlitzCompact;
            }
            else if (this.viewType == CardViewType.Hand)
            {
                this.viewType = CardViewType.BlitzHand;
            }
        }
        this.Data = data;
        this.Level = level;

        // data.name is read here, so data must not be null even though later lines test for it.
        var viewData = ClientMV.Data.DB.CardDataRepository.FindCardViewData(data.name, this.viewType);

        var nameTemp = this.dataTemp != null ? dataTemp.name : string.Empty;
        var nameNew = data != null ? data.name : string.Empty;

        var keyTemp = this.viewDataTemp != null ? this.viewDataTemp.Key : string.Empty;
        var keyNew = viewData != null ? viewData.Key : string.Empty;

        int dataHash = data.Hash;
        int dataTranslateHash = data.TranslateHash;
        int viewHash = viewData != null ? viewData.Hash : 0;

        var resolutionFindDataLevel = ClientMV.AssetBundle.AssetBundleManager.IsHQReady ? ClientMV.AssetBundle.CardDataImageResolution.High : ClientMV.AssetBundle.CardDataImageResolution.Normal;

        if (this.attackInfoText != null)
        {
            // A tag value X becomes the localization key "AbilityTag/X"; an empty translation
            // hides the label. Set never shows it again; that is left to SetActiveAbilityTag.
            if (data.AbilityTag.HasValue
                && data.AbilityTag != AbilityTag.None)
            {
                string key = string.Format("AbilityTag/{0}", data.AbilityTag);
                this.attackInfoText.CheckDefaultFont().text = ClientMV.Data.DB.LocalizationDataRepository.TranslateText(key);
            }
            else
            {
                this.attackInfoText.CheckDefaultFont().text = string.Empty;
            }
            if (this.attackInfoText.text.IsNullOrEmpty())
            {
                this.attackInfoText.gameObject.SetActive(false);
            }
        }

        // Example: the same card and view key with level going from 1 to 2 triggers a new render,
        // while identical values keep the current texture. The cached values are updated before
        // the request so the reply handler compares against this card.
        if (nameTemp != nameNew || keyTemp != keyNew || levelTemp != level)
        {
            this.dataTemp = data;
            this.viewDataTemp = viewData;
            this.levelTemp = level;

            CardViewImageRenderModule.RenderRequest req = new CardViewImageRenderModule.RenderRequest(this, this.viewType, data, viewData, level, dataHash, dataTranslateHash, viewHash, resolutionFindDataLevel);
            // The request may be answered at once, filling Texture; a null texture means the
            // result is pending.
            req.Request(this, null);
            if (req.Texture == null)
            {
                ShowLoadingImage();
            }
        }
    }

    public void SetActiveAbilityTag(bool isActive)
    {
        if (this.attackInfoText != null)
        {
            this.attackInfoText.SetActive(isActive);
        }
    }

    public void SetEnableAbilityTag(bool isEnabled)
    {
        if (this.attackInfoText != null)
        {
            this.attackInfoText.enabled = isEnabled;
        }
    }

    /// <summary>
    /// The glow alpha loops to 0 and back forever. Duration and ease only take effect on the first
    /// call, since the tween is created once. Jumping to syncTime lets several cards pulse in step.
    /// </summary>
    public override void SetFade(float glowDuration, Ease glowEase, float syncTime = 0)
    {
        if (this.glowTween == null)
        {
            this.glowTween = this.glow.DOFade(0, glowDuration).SetEase(glowEase).SetLoops(-1, LoopType.Yoyo);
        }
        this.glowTween.Goto(syncTime, true);
    }

    private void ShowLoadingImage()
    {
        this.loading.SetActive(true);
        // Alpha is reset because an earlier reply fades it down to 0 before hiding it.
        this.loading.color = this.loading.color.OverrideAlpha(1.0f);
    }

    public override CardInfo GetCardInfo()
    {
        return new CardInfo(Data.name, Level);
    }

    [ReplyHandler]
    IEnumerator Handler(CardViewImageRenderModule.RenderRequest req)
    {
        // Only the name is compared, so a late reply for the same card at another level is still
        // applied.
        string reqName = req.Data.name;
        string myName = this.dataTemp.name;
        if (reqName != myName)
        {
            yield break;
        }

        this.image.texture = req.Texture;
        this.image.uvRect = defaultRect;
        if (this.loading.IsActive())
        {
            // The overlay fades over 0.05 seconds with a cubic-in curve. At the halfway point t =
            // 0.125, so alpha = 0.875.
            var tracker = TimeTracker.Create(0.05f, ClockType.DateTime);
            while (!tracker.IsIntervalOver)
            {
                yield return WaitFor.Update();
                float t = Easing.CubicIn(tracker.IntervalRate01);
                float alpha = Mathf.Lerp(1.0f, 0.0f, t);
                this.loading.color = this.loading.color.OverrideAlpha(alpha);
            }
        }
        this.loading.SetActive(false);
    }

    [Handler]
    void Handler(GraphicsConfigModule.GraphicsConfigChangedBroadcast msg)
    {
        // Skipped while grayscale, so the stored enabled flags keep their old values until a later
        // change arrives.
        if (msg.ConfigType == GraphicsConfigModule.ConfigType.HandGlowing && !this.IsGrayscale)
        {
            bool isHandGlowingEnabled = msg.ConfigValue.GetValueBool();
            this.shadowEnabled = isHandGlowingEnabled;
            this.glowEnabled = isHandGlowingEnabled;

            if (shadow)
            {
                shadow.SetActive(visibleShadow && shadowEnabled);
            }
            if (glow)
            {
                glow.SetActive(visibleGlow && glowEnabled);
            }
        }
    }

    private void SetGrayscale(bool enable)
    {
        // Killing without completing skips the old tween's OnComplete, so it cannot overwrite the
        // new target.
        if (this.grayscaleTween != null)
        {
            this.grayscaleTween.Kill(false);
        }

        // In play mode grayscale is switched on first so the strength animation is visible.
        // Strength then tweens to 0 or 1 over half of GlowTime, and the flag is set to the target
        // at the end. Turning grayscale off therefore leaves it on until strength reaches 0. Edit
        // mode sets the flag directly without tweens.
        if (Application.isPlaying)
        {
            this.effect.UseGrayscale = true;
            float endValue = enable == false ? 0f : 1f;
            this.grayscaleTween = DOTween.To(() => this.effect.GrayscaleStrength, strength => this.effect.GrayscaleStrength = strength, endValue, ClientMV.Data.DB.PresentationDataRepository.Data.PlayerHand.GlowTime * 0.5f);
            this.grayscaleTween.OnComplete(() => this.effect.UseGrayscale = enable);
        }
        else
        {
            this.effect.UseGrayscale = enable;
        }
    }

    /// <summary>
    /// Behaves the same as SetGrayscale, but takes the duration from the caller.
    /// </summary>
    public void SetCustomGrayScale(bool enable, float duration)
    {
        if (this.grayscaleTween != null)
        {
            this.grayscaleTween.Kill(false);
        }

        if (Application.isPlaying)
        {
            this.effect.UseGrayscale = true;
            float endValue = enable == false ? 0f : 1f;
            this.grayscaleTween = DOTween.To(() => this.effect.GrayscaleStrength, strength => this.effect.GrayscaleStrength = strength, endValue, duration);
            this.grayscaleTween.OnComplete(() => this.effect.UseGrayscale = enable);
        }
        else
        {
            this.effect.UseGrayscale = enable;
        }
    }

    [Handler]
    private void OnChangeLanguage(ClientMV.Localization.ChangeLanguageMessage msg)
    {
        // Both cached values must exist, so a card whose view-data lookup returned null is not
        // re-rendered here; the level comes from levelTemp.
        if (this.dataTemp == null) return;
        if (this.viewDataTemp == null) return;

        int dataHash = this.dataTemp.Hash;
        int dataTranslateHash = this.dataTemp.TranslateHash;
        var renderResolution = ClientMV.AssetBundle.AssetBundleManager.IsHQReady ? ClientMV.AssetBundle.CardDataImageResolution.High : ClientMV.AssetBundle.CardDataImageResolution.Normal;

        CardViewImageRenderModule.RenderRequest req = new CardViewImageRenderModule.RenderRequest(this, this.viewType, this.dataTemp, this.viewDataTemp, this.levelTemp, dataHash, dataTranslateHash, this.viewDataTemp.Hash, renderResolution);
        req.Request(this, null);
        if (req.Texture == null)
        {
            ShowLoadingImage();
        }
    }
}
