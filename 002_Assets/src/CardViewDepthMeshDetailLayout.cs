/*
 * Extends the detail card view so a card can be drawn by a depth-mesh image instead of flat
 * sprites. Set decides on each call whether depth mode applies and stores the result in
 * IsDepthMesh. The offset, scale, FX and ViewType overrides branch on that flag: they go to
 * depthMeshCardImage in depth mode and fall back to the base layout otherwise. Until Set has run,
 * IsDepthMesh is false and every override behaves like the base.
 */
using ClientMV;
using ClientMV.AssetBundle;
using static ClientMV.Data.DB;
using ClientMV.UI;
using EvtaRel.Data;
using Melvezo;
using UnityEngine;

public class CardViewDepthMeshDetailLayout : CardViewDetailLayout
{
    public override CardViewType ViewType => IsDepthMesh ? CardViewType.DepthMeshDetail : CardViewType.Detail;

    [SerializeField] private DepthMeshCardDetailImage depthMeshCardImage;

    public DepthMeshCardDetailImage DepthMeshCardImage => depthMeshCardImage;

    /// <summary>
    /// Only the four-argument Set writes this. It is true only when depth mode qualifies and a
    /// depth map texture loads.
    /// </summary>
    public bool IsDepthMesh { get; private set; }
    public bool UseDepthMesh;
    private bool forceUseDepthMesh = false;

    public override Vector2 CharacterOffset
    {
        get => IsDepthMesh ? depthMeshCardImage.CharacterOffset : base.CharacterOffset;
        set
        {
            if (IsDepthMesh)
            {
                // Only x and y come from the 2D value; the depth image's existing z is kept.
                depthMeshCardImage.CharacterOffset = new Vector3(value.x, value.y, depthMeshCardImage.CharacterOffset.z);
            }
            else
            {
                base.CharacterOffset = value;
            }
        }
    }

    public override Vector2 CharacterScale
    {
        get => IsDepthMesh ? depthMeshCardImage.CharacterScale : base.CharacterScale;
        set
        {
            if (IsDepthMesh)
            {
                depthMeshCardImage.CharacterScale = new Vector3(value.x, value.y, depthMeshCardImage.CharacterScale.z);
            }
            else
            {
                base.CharacterScale = value;
            }
        }
    }


    public override void Set(CardData data, int level = 1, int aIPenaltyAddStatRatio = 0)
    {
        // Reuses the force flag stored by the last four-argument call, so a view once forced stays
        // forced until it is called again with false.
        Set(data, forceUseDepthMesh, level, aIPenaltyAddStatRatio);
    }

    public void Set(CardData data, bool forceUseDepthMesh, int level = 1, int aIPenaltyAddStatRatio = 0)
    {
        Initialize();

        // Data must be assigned before the check below, because IsDepthMeshEnabled reads its name
        // and tempImage.
        Data = data;
        Level = level;
        this.forceUseDepthMesh = forceUseDepthMesh;

        // Depth mode needs the component, a card that is not an event card, and either the runtime
        // checks or the force flag. Forcing skips IsDepthMeshEnabled but not the texture check.
        if (depthMeshCardImage != null && Data.cardType != CardType.EventCard && (IsDepthMeshEnabled() || forceUseDepthMesh))
        {
            IsDepthMesh = HasDepthMap(Data);
            // A missing depth map drops the view back to flat mode, and the error is logged only
            // in play mode.
            if (IsDepthMesh == false && Application.isPlaying)
            {
                Debug.LogError($"{Data.name} 이 뎁스맵을 가지고 있지 않습니다");
            }
        }
        else
        {
            IsDepthMesh = false;
        }

        if (IsDepthMesh)
        {
            if (depthMeshCardImage != null)
            {
                depthMeshCardImage.gameObject.SetActive(true);
            }
            // The depth path builds text and stats through BuildDetailCardLayout directly and
            // skips base.Set, so the flat sprites are not refreshed.
            SetDepthMeshCardImage(false);
            BuildDetailCardLayout(data, level, aIPenaltyAddStatRatio);
        }
        else
        {
            // The flat path re-enables the sprite and FX objects that an earlier depth-mode Set
            // may have hidden.
            CharacterImage.gameObject.SetActive(true);
            FxRoot.gameObject.SetActive(true);
            if (depthMeshCardImage != null)
            {
                depthMeshCardImage.gameObject.SetActive(false);
            }
            base.Set(data, level, aIPenaltyAddStatRatio);
        }
    }

    private bool IsDepthMeshEnabled()
    {
        // The lookup key is tempImage when it is set, otherwise the card name;
        // SetDepthMeshCardImage uses the same rule.
        var viewData = CardDataRepository.FindCardViewData(Data.tempImage.IsNullOrEmpty() ? Data.name : Data.tempImage, CardViewType.DepthMeshDetail);
        // All five must hold: the instance flag, a feature value of 0, the graphics config switch,
        // a device other than OpenGLES2, and the card's own view data opting in.
        return UseDepthMesh && FeatureMatrix.Get("DepthMeshDetailCard") == 0 &&
               GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.DepthMeshCard).GetValueBool() &&
               SystemInfo.graphicsDeviceType != UnityEngine.Rendering.GraphicsDeviceType.OpenGLES2 && viewData.UseDepthMesh;
    }

    private bool HasDepthMap(CardData cardData)
    {
        // The only test is whether the texture exists, and it is looked up by card name, not by
        // tempImage.
        var depthmapTexture = AssetBundleManager.LoadDefaultResolutionCardAsset<Texture2D>(cardData.name,
            "depthmap");
        return depthmapTexture != null;
    }

    private void SetDepthMeshCardImage(bool showFX)
    {
        // ViewData is replaced with the depth-mesh entry before SetViewData applies it.
        ViewData = CardDataRepository.FindCardViewData(Data.tempImage.IsNullOrEmpty() ? Data.name : Data.tempImage, CardViewType.DepthMeshDetail);
        
        CharacterImage.gameObject.SetActive(false);
        FxRoot.gameObject.SetActive(false);
        if (ActionImage != null)
        {
            ActionImage.gameObject.SetActive(false);
        }

        if (depthMeshCardImage != null)
        {
            depthMeshCardImage.gameObject.SetActive(true);
            depthMeshCardImage.SetCardImage(Data.name, ViewData.DepthBias, showFX);
        }
        ShowCardBackground();
        SetViewData(ViewData);
    }

    public override int AddFx(string path, BlendMode blendMode, Vector3 offset, Vector2 scale, float displacement,
        bool isAttached)
    {
        if (IsDepthMesh)
        {
            // Depth FX use a fixed pool of images and masks on the depth image, indexed by
            // FxCount. Once the pool is used up, the call falls through to base.AddFx.
            if (depthMeshCardImage.FxSetter.FxImages.Count > this.FxCount)
            {
                fxList = fxList ?? new System.Collections.Generic.List<ICardViewFx>();

                if (path.IsNullOrEmpty())
                {
                    // An empty path adds nothing and returns the current count.
                    return fxList.Count;
                }

                // The first part of the split names the asset bundle and the second names the
                // asset, so the path needs at least two parts.
                var parse = path.Split(Separator.DIRECTORY_SEPARATORS);
                string assetBundle = parse[0];
                string assetName = parse[1];

                var fxMask = depthMeshCardImage.FxSetter.FxMasks[FxCount];
                fxMask.SetActive(true);

                var image = depthMeshCardImage.FxSetter.FxImages[FxCount];
                image.Path = path;
                image.ForceUsePerspective = true;
                image.SetActive(true);
                image.SetFX(assetBundle, assetName, blendMode, offset, scale);
                fxList.Add(image);

                // Returns the new entry's index, which is the value RemoveFx takes.
                return fxList.Count - 1;
            }
        }

        return base.AddFx(path, blendMode, offset, scale, displacement, isAttached);
    }

    public override void ClearFx()
    {
        if (fxList == null)
        {
            return;
        }

        if (IsDepthMesh)
        {
            depthMeshCardImage.FxSetter.HideAll();
        }
        base.ClearFx();
    }

    public override void RemoveFx(int index)
    {
        if (IsDepthMesh)
        {
            // In depth mode the same index addresses both the pooled image and fxList, and the
            // base removal is never reached.
            if (depthMeshCardImage.FxSetter.FxImages[index] != null)
            {
                depthMeshCardImage.FxSetter.FxImages[index].SetActive(false);
                fxList.RemoveAt(index);
            }
            return;
        }
        
        base.RemoveFx(index);
    }
}
