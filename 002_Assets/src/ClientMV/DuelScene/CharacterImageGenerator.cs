/*
 * Builds a layered UI character portrait under a RectTransform and fills it from card asset
 * bundles. CharacterImageGenerater owns a CanvasGroup for fading and a CharacterImageContainer.
 * The container uses RectTransformLayerGenerator to find or create full-size RearLayer,
 * CharacterLayer and FrontLayer children. A CharacterImageSetter works inside CharacterLayer,
 * keeping a CharacterImage child and, on request, numbered FX children with additive materials.
 * Each Load hides the old FX children, swaps the character sprite, optionally rebuilds and places
 * the FX sprites from the card's illustration data, and then shows the result.
 */
namespace ClientMV.DuelScene
{
    using AssetBundle;
    using System.Collections.Generic;
    using static ClientMV.Data.DB;
    using Melvezo;
    using IxmeZa;
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using System.Linq;
    using SoftMasking;

    [RequireComponent(typeof(RectTransform))]
    public class CharacterImageGenerater : MonoBehaviour
    {
        private RectTransform rectTransform;

        [SerializeField]
        private string characterName;

        [SerializeField]
        private bool showFxImage;

        /// <summary>
        /// canvasGroup exists only after Initialize, so Alpha must not be read or set before
        /// Initialize or SetCharacterImage has run.
        /// </summary>
        public float Alpha
        {
            get { return this.canvasGroup.alpha; }
            set { this.canvasGroup.alpha = value; }
        }

        public RectTransform RectTransform
        {
            get { return this.rectTransform; }
        }

        private CharacterImageContainer characterImageContainer;
        private CharacterImageSetter characterImageSetter;

        private CanvasGroup canvasGroup;

        private bool isInitialized = false;

        /// <summary>
        /// Can run on an object that already has the layers, because layers are reused by name and
        /// every layer is reset to fill its parent. Raycasts are turned off so the portrait does
        /// not block UI input.
        /// </summary>
        public void Initialize()
        {
            this.rectTransform = this.GetComponent<RectTransform>();
            this.characterImageContainer = new CharacterImageContainer(rectTransform);
            this.canvasGroup = this.gameObject.GetOrAddComponent<CanvasGroup>();
            this.canvasGroup.interactable = false;
            this.canvasGroup.blocksRaycasts = false;
            this.characterImageSetter = new CharacterImageSetter(this.characterImageContainer.CharacterLayer);
            this.isInitialized = true;
        }

        /// <summary>
        /// Initializes lazily on first use. The serialized fields are overwritten with the most
        /// recently requested values.
        /// </summary>
        public void SetCharacterImage(string characterName, bool showFxImage)
        {
            if (this.isInitialized == false)
            {
                this.Initialize();
            }
            this.characterName = characterName;
            this.showFxImage = showFxImage;
            this.characterImageSetter.Load(characterName, showFxImage);
        }
    }

    /// <summary>
    /// Finds or creates direct child layers of one parent, matching them by GameObject name.
    /// </summary>
    internal class RectTransformLayerGenerator
    {
        private RectTransform parent;

        public RectTransformLayerGenerator(RectTransform parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Only direct children are searched, and with duplicate names the first in sibling order
        /// wins. A found layer and a newly created one are both stretched to fill the parent, with
        /// local position, rotation and scale reset.
        /// </summary>
        public RectTransform GetOrAddLayer(string layerName)
        {
            var children = CollectChildren();
            var exists = children.Where(child => child.gameObject.name == layerName);
            var doExist = exists.Any();
            var layer = doExist ? exists.FirstOrDefault() : CreateNewLayer(layerName);
            ResetRectTransform(ref layer);
            return layer;
        }

        /// <summary>
        /// Side effect: any child without a RectTransform gets one added while the children are
        /// collected.
        /// </summary>
        private RectTransform[] CollectChildren()
        {
            var orgChildren = new RectTransform[this.parent.childCount];
            for (var i = 0; i < this.parent.childCount; i++)
            {
                var child = this.parent.GetChild(i);
                orgChildren[i] = child.GetOrAddComponent<RectTransform>();
            }

            return orgChildren;
        }

        /// <summary>
        /// SetParent with worldPositionStays false keeps the local values, and the new child
        /// becomes the last sibling.
        /// </summary>
        private RectTransform CreateNewLayer(string name)
        {
            var layer = new GameObject(name, typeof(RectTransform));
            layer.transform.SetParent(parent, false);
            return layer.GetComponent<RectTransform>();
        }

        private void ResetRectTransform(ref RectTransform target)
        {
            // Anchors spanning 0..1 combined with a zero sizeDelta make the layer exactly the size
            // of its parent.
            target.anchorMin = Vector2.zero;
            target.anchorMax = Vector2.one;
            target.sizeDelta = Vector2.zero;
            target.localPosition = Vector3.zero;
            target.localRotation = Quaternion.identity;
            target.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Holds the three stacked layers of a portrait.
    /// </summary>
    internal class CharacterImageContainer
    {
        public RectTransform Container { get; private set; }
        public RectTransform RearLayer { get; private set; }
        public RectTransform CharacterLayer { get; private set; }
        public RectTransform FrontLayer { get; private set; }

        private RectTransform[] children;

        private readonly string rearLayerName = "RearLayer";
        private readonly string characterLayerName = "CharacterLayer";
        private readonly string frontLayerName = "FrontLayer";

        public CharacterImageContainer(RectTransform containerGameObject)
        {
            this.Container = containerGameObject;
            this.Initialize();
        }

        /// <summary>
        /// Layers are requested in rear, character, front order. Newly created layers are appended
        /// as later siblings, and Unity UI draws later siblings on top, so a fresh front layer ends
        /// up above the rear one.
        /// </summary>
        private void Initialize()
        {
            var layerGenerator = new RectTransformLayerGenerator(this.Container);
            this.RearLayer = layerGenerator.GetOrAddLayer(rearLayerName);
            this.CharacterLayer = layerGenerator.GetOrAddLayer(characterLayerName);
            this.FrontLayer = layerGenerator.GetOrAddLayer(frontLayerName);
        }
    }

    /// <summary>
    /// Manages the character sprite and its FX overlays inside one parent layer.
    /// </summary>
    internal class CharacterImageSetter
    {
        public RectTransform ParentLayer { get; private set; }
        public Image CharacterImageComponent { get; private set; }
        public List<CharacterFxImage> FxImages { get; private set; }
        /// <summary>
        /// Written when the character sprite loads and read when FX images are scaled, so
        /// LoadCharacterSprite must run before SetFxLocalScale.
        /// </summary>
        private CardDataImageResolution CharacterImageResolution;

        private RectTransformLayerGenerator layerGenerater;

        private readonly string characterImageGameObjectName = "CharacterImage";
        private readonly string fxImageGameObjectNamePrefix = "FX";

        public CharacterImageSetter(RectTransform parentLayer)
        {
            this.ParentLayer = parentLayer;
            this.Initialize();
        }

        /// <summary>
        /// The CharacterImage layer is created or reused, and it stays hidden until Load runs.
        /// </summary>
        private void Initialize()
        {
            layerGenerater = new RectTransformLayerGenerator(this.ParentLayer);
            var characterImageLayer = layerGenerater.GetOrAddLayer(characterImageGameObjectName);
            this.CharacterImageComponent = characterImageLayer.GetOrAddComponent<Image>();
            this.CharacterImageComponent.raycastTarget = false;

            this.FxImages = new List<CharacterFxImage>();
            this.Hide();
        }

        /// <summary>
        /// Order matters. Old FX children are hidden first, and the character sprite and its
        /// resolution load before FX scaling needs them. FX layers are re-enabled only when
        /// requested. The image is shown even when the sprite failed to load.
        /// </summary>
        public void Load(string characterName, bool showFxImage = false)
        {
            HideExistFXImages();
            LoadCharacterSprite(characterName);
            if (showFxImage == true)
            {
                ActivateFxImageLayers(characterName);
                LoadFxImages(characterName);
            }
            this.Show();
        }

        public void Show()
        {
            this.CharacterImageComponent.SetActive(true);
        }

        public void Hide()
        {
            this.CharacterImageComponent.SetActive(false);
        }

        /// <summary>
        /// When loading fails, the previous sprite stays assigned, but the out resolution value is
        /// written either way.
        /// </summary>
        private void LoadCharacterSprite(string characterName)
        {
            var characterSprite = AssetBundleManager.LoadCardAsset<Sprite>(characterName, "character", out CharacterImageResolution);
            if (characterSprite == null)
            {
                Debug.LogWarning("Could Not Load " + characterName + "'s Character Sprite");
                return;
            }
            this.CharacterImageComponent.sprite = characterSprite;
        }

        /// <summary>
        /// FX numbering is 1-based, so FxCount 2 gives layers FX1 and FX2. The list is cleared
        /// first so repeated loads do not pile up entries.
        /// </summary>
        private void ActivateFxImageLayers(string characterName)
        {
            this.FxImages.Clear();
            var fxCount = CardDataRepository.FindCardIllustViewData(characterName).FxCount;
            for (var i = 0; i < fxCount; i++)
            {
                var fxNum = i + 1;
                var fxImage = GetOrAddNewFxImage(fxNum);
                FxImages.Add(fxImage);
            }
        }

        private CharacterFxImage GetOrAddNewFxImage(int fxNumber)
        {
            // The layer name is the prefix plus the number, e.g. FX3, which is what
            // HideExistFXImages matches against.
            var fxImage = layerGenerater.GetOrAddLayer(this.fxImageGameObjectNamePrefix + fxNumber);

            var fxImageComponent = fxImage.GetOrAddComponent<Image>();

            fxImageComponent.raycastTarget = false;

            // GetComponentInParent also checks this object itself, so a SoftMask on it or anywhere
            // above selects the soft-mask variant of the additive material.
            bool isInSoftMask = fxImage.GetComponentInParent<SoftMask>() != null;
            var material = isInSoftMask == false ?
                IxmeZa.BundleResources.Load<Material>("Materials/UI_Additive") : IxmeZa.BundleResources.Load<Material>("Materials/UI_Additive_SoftMask");

            // Without a material the layer stays inactive, but it is still returned and added to
            // FxImages.
            if (material == null)
            {
                fxImage.gameObject.SetActive(false);
            }
            else
            {
                fxImage.gameObject.SetActive(true);
                fxImageComponent.material = material;
            }

            var characterFxImage = new CharacterFxImage();
            characterFxImage.FxNumber = fxNumber;
            characterFxImage.ImageComponent = fxImageComponent;
            return characterFxImage;
        }

        /// <summary>
        /// Asset names are lowercase, e.g. fx2 for FxNumber 2. A missing sprite hides only that
        /// layer and leaves the others as they are.
        /// </summary>
        private void LoadFxImages(string characterName)
        {
            foreach (var fxImage in this.FxImages)
            {
                var fxImageName = "fx" + fxImage.FxNumber;
                CardDataImageResolution resolution;
                var illust = AssetBundleManager.LoadCardAsset<Sprite>(characterName, fxImageName, out resolution);

                // fx1のときは旧仕様に合わせる処理を入れる
                if (illust == null && fxImage.FxNumber == 1)
                {
                    illust = AssetBundleManager.LoadCardAsset<Sprite>(characterName, "fx", out resolution);
                }

                if (illust == null)
                {
                    Debug.LogWarning("Could Not Load " + characterName + "'s FX" + fxImage.FxNumber);
                    fxImage.Hide();
                }
                else
                {
                    fxImage.ImageResolution = resolution;
                    fxImage.ImageComponent.sprite = illust;

                    // Scaling uses the sprite just assigned together with the character sprite
                    // loaded earlier.
                    SetFxLocalScale(characterName, fxImage.ImageComponent, resolution, fxImage.FxNumber);
                }
            }
        }

        /// <summary>
        /// Works out the position and scale of one FX layer relative to the character.
        /// additionalScale corrects for differing texture sizes: a 1024-wide character texture and
        /// a 512-wide FX texture, both with resolution scale 1, give 0.5 on x.
        /// </summary>
        private void SetFxLocalScale(string characterName, Image fxImageComponent, CardDataImageResolution fxImageResolution, int fxNumber)
        {
            var characterImageSizeRatio = new Vector2(this.CharacterImageComponent.sprite.texture.width, this.CharacterImageComponent.sprite.texture.height) /
                this.CharacterImageResolution.ResolutionScale();
            var fxImageSizeRatio = new Vector2(fxImageComponent.sprite.texture.width, fxImageComponent.sprite.texture.height) /
                fxImageResolution.ResolutionScale();

            var additionalScale = new Vector2(fxImageSizeRatio.x / characterImageSizeRatio.x, fxImageSizeRatio.y / characterImageSizeRatio.y);

            // Fx entries are zero-based, while FX numbers start at 1.
            var fxIndex = fxNumber - 1;
            var cardView = CardDataRepository.FindCardIllustViewData(characterName);
            var characterPosition = cardView.CharacterOffset.ToVector2();
            var characterLocalScale = cardView.CharacterScale.ToVector3().OverrideZ(1.0f);
            var root = cardView.Fx[fxIndex].Offset;
            var rotate = cardView.Fx[fxIndex].Scale.ToVector3().OverrideZ(1.0f);
            // Card-data offsets are divided by the character scale so they become local to the
            // already scaled character. For example, FX offset (100, 0), character offset (20, 0)
            // and character scale 2 give local x = 100 / 2 − 20 / 2 = 40.
            var fxLocalPosition = new Vector2((root.x) / characterLocalScale.x, (root.y) / characterLocalScale.y) -
                new Vector2((characterPosition.x) / characterLocalScale.x, (characterPosition.y) / characterLocalScale.y);
            // The FX scale is likewise divided by the character scale, so FX scale 1 over
            // character scale 2 gives 0.5, which is then multiplied by additionalScale.
            var fxLocalScale = new Vector3((rotate.x) / characterLocalScale.x, (rotate.y) / characterLocalScale.y, 1.0f);

            fxImageComponent.rectTransform.localPosition = fxLocalPosition;
            // Continuing the example, 0.5 × 0.5 gives a final x scale of 0.25.
            fxImageComponent.rectTransform.localScale = Vector3.Scale(fxLocalScale, additionalScale);
        }

        /// <summary>
        /// Substring match: any direct child whose name contains FX is deactivated, while
        /// CharacterImage is left alone.
        /// </summary>
        private void HideExistFXImages()
        {
            for (var i = 0; i < this.ParentLayer.childCount; i++)
            {
                var child = this.ParentLayer.GetChild(i);
                if (child.gameObject.name.Contains(this.fxImageGameObjectNamePrefix))
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

    }

    /// <summary>
    /// Plain holder that pairs an FX layer's Image with its number and the resolution it was loaded
    /// with.
    /// </summary>
    internal class CharacterFxImage
    {
        public Image ImageComponent;
        public CardDataImageResolution ImageResolution;

        public int FxNumber;

        public void Show()
        {
            this.ImageComponent.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.ImageComponent.gameObject.SetActive(false);
        }
    }
}
