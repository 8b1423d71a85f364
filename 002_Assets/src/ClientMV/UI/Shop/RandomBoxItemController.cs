/*
 * Drives one card of a random box opening carousel. Initialize registers the object with
 * GameSystem, pulls a rarity-specific shard effect and a card view from EffectPrefabPool, starts
 * idle floating tweens and builds one shared emission material for the shard meshes. Each item
 * sits on an arc described by RandomBoxPresentationData: InitializePosition fixes its slot and
 * angle step, and Rotate tweens it to a new slot through CalculatePosition. Initialize must run
 * before any positioning call, because presData supplies the radius, height and timings. Tweens
 * started here are recorded in tweenKeeper for KillTweens, and effects from PlayAura or
 * AddDespawnList are destroyed by Clear.
 */
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using System;
using System.Collections.Generic;
using ClientMV.CommonTools;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace ClientMV.UI.Shop
{
    public class RandomBoxItemController : MonoBehaviour
    {
        #region SceneObject
        [NonSerialized, SceneObject("./Card")] public readonly Transform CardContainer;
        [NonSerialized, SceneObject("./Container")] public readonly Transform ShardContainer;
        [NonSerialized, SceneObject("./Shard")] public readonly RectTransform ShardRoot;
        [NonSerialized, SceneObject("./")] public readonly Canvas Canvas;
        [NonSerialized, SceneObject("./")] public readonly PlayableDirectorHelper Helper;

        [NonSerialized, SceneObject("./Black_image")] public readonly Image BlackImage;
        #endregion

        #region private
        //360도(라디안) 나누기 카드 매수 = position 하나당 회전량
        private float unitAngle;
        //position 하나당 회전량이 누적된 값
        private float currentAngle;
        // 0.7071 = sin(45)
        private const float SIN_45_RAD = 0.7071f; 
        // 캐시 넣어놓는 값이라서 private, 카드 등급, 샤드 개수와 상자 개수에 따라 다름. 연출 쪽 책임
        private RandomBoxPresentationData presData;
        // position[X].transform.localPosition = CardHand.CalculatePosition(angle)로 가져옴
        private int position;

        /// <summary>
        /// Animators found under the current shard. The list is refilled and each animator
        /// re-initialized on every Initialize, so a kept or replaced shard starts fresh.
        /// </summary>
        private List<HolderableAnimator> holderableAnimatorList = new List<HolderableAnimator>();
        /// <summary>
        /// Tracks GameSystem registration, so Initialize registers only once per object and
        /// OnDestroy only unregisters what was registered.
        /// </summary>
        private bool isRegistered;
        private RandomBoxMainPresentation mainPresentation;

        #endregion

        #region events
        /// <summary>
        /// Skips unregistering when GameSystem is no longer initialized or this object never
        /// registered.
        /// </summary>
        private void OnDestroy()
        {
            if (GameSystem.IsInitialized && isRegistered)
            {
                GameSystem.UnregisterObject(this);
            }
        }
        #endregion

        #region properties
        //열려있는 지
        public bool IsOpen { get; set; }
        public CardData CardData { get; private set; }
        public GameObject Shard { get; private set; }
        public GameObject Card { get; private set; }

        public float CurrentAngle
        {
            get { return currentAngle; }
            // Moves the transform before storing the angle. The position uses the plain arc
            // height, without yCorrection.
            set 
            {
                this.transform.localPosition = CalculatePosition(value);
                currentAngle = value;
            }
        }
        #endregion

        /// <summary>
        /// May be called again on the same object: registration happens once, but card data,
        /// presentation data, main presentation and open state are replaced every time.
        /// </summary>
        public void Initialize(CardData cardData, RandomBoxPresentationData data, string shardType, RandomBoxMainPresentation mainPresentation)
        {
            if (isRegistered == false)
            {
                GameSystem.RegisterObject(this);
                isRegistered = true;
            }
            // Drops references to earlier tweens without killing them; stopping them is the job of
            // KillTweens.
            tweenKeeper.Clear();
            // Hides the black overlay by setting its alpha to zero while keeping its color.
            BlackImage.color = BlackImage.color.OverrideAlpha(0f);
            this.CardData = cardData;
            IsOpen = false;
            presData = data;
            this.mainPresentation = mainPresentation;
            Helper.Initialize();
            Helper.Reset();

            // The card stays invisible (CanvasGroup alpha 0) until SetCardVisible(true) is called.
            SetCardVisible(false);

            // SpawnShard needs the CardData set above for its rarity, and SpawnCard reads the
            // owned level. InitializeMeshMaterial must follow SpawnShard because it reads the
            // renderers of Shard.
            SpawnShard(shardType);
            SpawnCard();
            SetFloatingTween();
            InitializeMeshMaterial();
            holderableAnimatorList.Clear();
            holderableAnimatorList.AddRange(Shard.transform.GetComponentsInChildren<HolderableAnimator>());
            foreach (var animator in holderableAnimatorList)
            {
                animator.Initialize();
            }

            ShardRoot.localPosition = Vector3.zero;
        }

        /// <summary>
        /// 카드 여는 연출에서 샤드가 터지는 연출 전에, 카드 나타정기 전에 플레이
        /// </summary>
        public void PlayOpenSequence()
        {
            // Starts the director sequence and takes one copy of this card's name off the main
            // presentation's CardCounts.
            Helper.Play();
            mainPresentation.CardCounts[CardData.name]--;
        }

        public void Clear()
        {
            // Resetting emission to 0 needs the meshMaterial that InitializeMeshMaterial created.
            SetMeshEmission(0);
            // Empties despawnList from the end. Each entry is removed whether or not it gets
            // destroyed.
            while (despawnList.Count != 0)
            {
                var effect = despawnList.RemoveLast();

                // Null entries come from PlayAura for rarities without auras, and from Unity
                // objects that were already destroyed.
                if (effect == null)
                {
                    continue;
                }

                var effectController = effect.GetComponent<EffectController>();

                if (effectController == null)
                {
                    continue;
                }

                // Effects that already finished and destroy themselves are left alone, and so are
                // inactive ones.
                if (effectController.SelfDestroyAfterComplete && effectController.IsComplete())
                {
                    continue;
                }

                if (effect.activeInHierarchy == false)
                {
                    continue;
                }

                // The completion callback and self-destroy flag are cleared first, so no
                // controller completion handling stays attached when EffectTool.Destroy removes
                // the effect.
                effectController.OnComplete = null;
                effectController.SelfDestroyAfterComplete = false;
                EffectTool.Destroy(effect);
            }
        }

        /// <summary>
        /// 처음에 카드,샤드 포지션 초기화 함수
        /// </summary>
        public Vector3 InitializePosition(int myIndex, int currentFront, int totalCount)
        {
            // position is the slot offset from the front card. For example, myIndex 3,
            // currentFront 1 and totalCount 4 give position 2, unitAngle π/2 and angle π, which
            // puts the item directly behind at z = 2·radius. totalCount must be positive.
            position = myIndex - currentFront;
            //회전량
            unitAngle = Mathf.PI * 2f / totalCount;
            // 카드끼리 각도 차이
            currentAngle = unitAngle * position;

            return CalculatePosition(currentAngle);
        }

        /// <summary>
        /// Maps an angle onto a circle of radius CardMoveRadius that passes through the origin at
        /// angle 0: x = r·sin a and z = r·(1 − cos a). y rises with |sin(a/2)| and reaches
        /// CardMoveHeight at a = π. With radius 100, height 50 and a = π/2, the result is (100,
        /// ≈35.4, 100).
        /// </summary>
        public Vector3 CalculatePosition(float angle, bool yCorrection = false)
        {
            var radius = presData.CardMoveRadius;
            var localHeight = presData.CardMoveHeight;
            var x = radius * Mathf.Sin(angle); //각도에 따른 x좌표 반환
            var y = localHeight * Mathf.Abs(Mathf.Sin(angle / 2f));
            var z = radius * (1f - Mathf.Cos(angle));

            //카드가 세 개 이상이면 한가운데 카드 높이는 0으로
            if (yCorrection && y < SIN_45_RAD * presData.CardMoveHeight)
            {
                // With yCorrection, y is zeroed whenever |sin(a/2)| < 0.7071, which covers angles
                // within about a quarter turn of the front. With six cards, a neighbour at π/3 has
                // |sin(π/6)| = 0.5, so it is flattened to y = 0 while it moves.
                y = 0f;
            }
            return new Vector3(x, y, z);
        }

        public void Rotate(int move, float duration, Ease ease, bool yCorrection = true, float? overrideYStartPosition = null,bool skipPresentaiton = false)
        {
            // position moves opposite to move. For example, position 1 with move 1 becomes 0, the
            // front slot, which gives newAngle 0.
            position -= move;

            var newAngle = unitAngle * position; //회전량 * 포지션 = 회전 각도

            // Tweens t from 0 to 1 and interpolates the angle rather than the position, so the
            // item follows the arc. skipPresentaiton makes the duration 0.
            var tween = DOTweenEx.ToFloat(0f, 1f, skipPresentaiton ? 0f : duration, t =>
            {
                // currentAngle keeps its old value for the whole tween and is only updated on
                // completion.
                var angle = Mathf.Lerp(currentAngle, newAngle, t);
                var pos = CalculatePosition(angle, yCorrection);

                // When a start y is given, y is blended from it toward the arc height over the
                // tween.
                if (overrideYStartPosition != null)
                {
                    var yValue = Mathf.Lerp(overrideYStartPosition.Value, pos.y, t);

                    pos = pos.OverrideY(yValue);
                }

                transform.localPosition = pos;
            }).SetEase(ease)
             .OnComplete(() =>
            {
                // The final position is recomputed without yCorrection, so the item settles at the
                // plain arc height for its new angle.
                currentAngle = newAngle;
                transform.localPosition = CalculatePosition(currentAngle, false);
            });

            tweenKeeper.Add(tween);
        }

        /// <summary>
        /// Same as the overload above, taking duration and ease from RandomBoxPresentationData.
        /// </summary>
        public void Rotate(int move, bool yCorrection = true, float? overrideYStartPosition = null,bool skipPresentaiton = false)
        {
            Rotate(move,presData.CardMoveDuration,presData.CardMoveEase,yCorrection,overrideYStartPosition,skipPresentaiton);
        }

        public void SetPushed(bool active)
        {
            // Replaces only z, with 75 when pushed and 0 otherwise, overriding the z that
            // CalculatePosition produced.
            transform.localPosition = transform.localPosition.OverrideZ(!active ? 0f : 75f);
        }

        public void SetCardVisible(bool active)
        {
            // Reads a CanvasGroup on CardContainer; alpha 0 hides the card and 1 shows it.
            CardContainer.GetComponent<CanvasGroup>().alpha = !active ? 0f : 1f;
        }

        public void ChangeCard(CardData cardData, int level)
        {
            // Redraws the existing Card with other data and level; this item's CardData stays
            // unchanged.
            var cardView = Card.GetComponent<CardView>();
            cardView.Set(cardData, level);
        }

        private void SpawnShard(string shardType)
        {
            const string shardPath = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_Shard_";

            string rarityPath;
            // Rarity picks the path segment. Epic and Legendary share one, and any other rarity
            // throws.
            switch (CardData.rarity)
            {
                case CardRarity rCommon when rCommon == CardRarity.Common: rarityPath = "R01"; break;
                case CardRarity rUncommon when rUncommon == CardRarity.Uncommon: rarityPath = "R02"; break;
                case CardRarity rRare when rRare == CardRarity.Rare: rarityPath = "R03"; break;
                case CardRarity rEpic when rEpic == CardRarity.Epic: case CardRarity rLegendary when rLegendary == CardRarity.Legendary: rarityPath = "R04"; break;

                default:
                    throw new ArgumentOutOfRangeException(string.Empty, CardData.rarity, null);
            }

            // shardType works with or without a leading underscore: "X" and "_X" give the same
            // path.
            if (shardType.StartsWith("_") == false)
            {
                shardType = "_" + shardType;
            }

            var shardFullPath = $"{shardPath}{rarityPath}{shardType}";

            // A shard whose PrefabTag already names the same path is kept, with its cached
            // renderers and material. Otherwise the caches are reset and the old shard goes back
            // to the pool before a new one is spawned.
            if (Shard != null)
            {
                var existingOldShard = Shard.GetComponent<PrefabTag>();

                if (existingOldShard != null && existingOldShard.PrefabName == shardFullPath)
                {
                    return;
                }

                cachedMeshRenderers = null;
                meshMaterial = null;
                EffectPrefabPool.Despawn(Shard, true);
            }


            Shard = EffectPrefabPool.Spawn(shardFullPath, ShardContainer);

            Shard.SetActive(true);
            Shard.transform.localPosition = Vector3.zero;
        }

        private void SpawnCard()
        {
            // The card view object is spawned once and reused; only its contents are set again
            // below.
            if (Card == null)
            {
                Card = EffectPrefabPool.Spawn("Prefabs/UI/Card/CARD_Detail", CardContainer.transform);
                Card.SetActive(true);
                Card.transform.localPosition = Vector3.zero;
            }

            CardModule cardModule = GameSystem.FindModule<CardModule>();
            var cardInServer = cardModule.GetCard(CardData.name);
            // A card the player does not own is shown at level 1.
            int level = cardInServer == null ? 1 : cardInServer.level;

            CardView cardView = Card.GetComponent<CardView>();

            cardView.Set(CardData, level);
        }

        private void SetFloating(Transform container,float duration, float xDistance, float yDistance, Ease easing)
        {
            // Tween 이미 있으면 패스
            if (DOTween.IsTweening(container.transform))
            {
                // A container that is already tweening is left untouched, so repeated Initialize
                // calls do not stack floating tweens.
                return;
            }

            // The start offset is half of each distance, so the yoyo swings between +d/2 and −d/2
            // on each axis.
            container.transform.localPosition = new Vector3(xDistance / 2f, yDistance / 2f,0);
            // 연출에서 시작점이 동일하여 어색함. 시작점 다르게 해주기 위함
            var delay = UnityEngine.Random.Range(0f, duration * 2);

            var tweener = DOVirtualEx.DelayedCallFix(delay, () =>
            {
                // Y loops over one period and X over two, starting half a period later, so the two
                // axes drift out of phase.
                container.DOLocalMoveY(container.localPosition.y - yDistance, duration)
                    .SetEase(easing)
                    .SetLoops(-1, LoopType.Yoyo);
                container.DOLocalMoveX(container.localPosition.x - xDistance, duration * 2)
                    .SetEase(easing)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetDelay(duration / 2);
            });

            // Only the delayed call is recorded here; the looping moves it starts are not added to
            // tweenKeeper.
            tweenKeeper.Add(tweener);
        }

        /// <summary>
        /// Common and Legendary get no aura, and Uncommon gets a back aura. Rare and Epic get a
        /// blue or purple back lensflare plus back and front auras. Back effects are moved to the
        /// first sibling slot of the card container, and the front aura to the last.
        /// </summary>
        public void PlayAura()
        {
            var cardContainer = transform.FindChildByName("Card");

            const string backAuraPath = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_BackAura";
            const string frontAuraPath = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_FrontAura";

            CardRarity rarity = CardData.rarity;
            GameObject backAura = null;
            GameObject frontAura = null;

            switch (rarity)
            {
                case CardRarity rCommon when rCommon == CardRarity.Common:
                    {
                        break;
                    }
                case CardRarity rUncommon when rUncommon == CardRarity.Uncommon:
                    {
                        backAura = EffectTool.PlayLoop(backAuraPath, cardContainer);
                        backAura.transform.SetAsFirstSibling();

                        break;
                    }
                case CardRarity rRare when rRare == CardRarity.Rare:
                case CardRarity rEpic when rEpic == CardRarity.Epic:
                    {
                        var lensflarePath = rarity == CardRarity.Rare ? "Prefabs/Cutscene/RandomBox/Fx_RandomBox_BackLensflare_Blue" : "Prefabs/Cutscene/RandomBox/Fx_RandomBox_BackLensflare_Purple";

                        var backLensflare = EffectTool.PlayLoop(lensflarePath, cardContainer);
                        backLensflare.transform.SetAsFirstSibling();
                        despawnList.Add(backLensflare);

                        backAura = EffectTool.PlayLoop(backAuraPath, cardContainer);
                        backAura.transform.SetAsFirstSibling();

                        frontAura = EffectTool.PlayLoop(frontAuraPath, cardContainer);
                        frontAura.transform.SetAsLastSibling();
                        break;
                    }
                case CardRarity rLegendary when rLegendary == CardRarity.Legendary:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // backAura and frontAura may still be null here and are added to despawnList anyway;
            // Clear skips null entries.
            ColorSelector.Set(backAura, rarity.ToString());
            ColorSelector.Set(frontAura, rarity.ToString());

            despawnList.Add(backAura);
            despawnList.Add(frontAura);
        }
        
        private List<GameObject> despawnList = new List<GameObject>();
        private List<Tween> tweenKeeper = new List<Tween>();
        /// <summary>
        /// Lets other code hand effects to this item, so Clear destroys them together with the
        /// auras.
        /// </summary>
        public void AddDespawnList(GameObject obj)
        {
            this.despawnList.Add(obj);
        }

        /// <summary>
        /// Cached once per shard; SpawnShard nulls it when it swaps shards.
        /// </summary>
        private MeshRenderer[] cachedMeshRenderers;

        private Material meshMaterial;

        /// <param name="start">시작 value</param>
        /// <param name="end">끝 value</param>
        /// <param name="duration">값 시간</param>
        public void SetMeshEmission(float start, float end, float duration)
        {
            
            // Ensures the shared material exists, then tweens its _EmissionInt linearly. Every
            // shard renderer shares meshMaterial, so one value drives all pieces.
            InitializeMeshMaterial();
            var tween = DOTweenEx.ToFloat(start, end, duration, t =>
                {
                    meshMaterial.SetFloat("_EmissionInt", t);
                })
                .SetEase(Ease.Linear);

            tweenKeeper.Add(tween);
        }

        /// <summary>
        /// 단순 setting
        /// </summary>
        /// <param name="value">입력 value</param>
        public void SetMeshEmission(float value)
        {
            // 이 함수 호출 시점에서 InitializeMeshMaterial 함수를 호출함
            meshMaterial.SetFloat("_EmissionInt", value);
        }

        /// <summary>
        /// 왜인지는 몰라도 ChangeCard를 하면 renderer 0개됨.
        /// </summary>
        private void InitializeMeshMaterial()
        {
            if (cachedMeshRenderers == null)
            {
                // includeInactive is true, so disabled pieces also get the shared material.
                cachedMeshRenderers = Shard.GetComponentsInChildren<MeshRenderer>(true);
            }

            // With no renderers, meshMaterial stays null, and the empty array stays cached until
            // SpawnShard resets it.
            if (meshMaterial == null && cachedMeshRenderers.Length > 0)
            {
                // One copy of the first renderer's material is assigned to all renderers.
                meshMaterial = new Material(cachedMeshRenderers[0].material);

                foreach (var meshRenderer in cachedMeshRenderers)
                {
                    meshRenderer.material = meshMaterial;
                }
            }
        }

        public void SetFloatingTween()
        {
            // The shard container and the card float independently, each with its own period,
            // distances and ease.
            SetFloating(ShardContainer, presData.ShardFloatingPeriod, presData.ShardFloatingX, presData.ShardFloatingY, presData.ShardFloatingEase);
            SetFloating(Card.transform, presData.CardFloatingPeriod, presData.CardFloatingX, presData.CardFloatingY, presData.CardFloatingEase);
        }

        /// <summary>
        /// 함수가 OnDisable함수와 다른점은 carousel 나가고 메모리 넣어놓을 때, 따로 Dotweening.killall 처리했기 때문에 여기에 넣어놓은 Tween은 별도로 Kill해줘야 함. 그래서 OnDisable에 안넣고 따로 불러주는 중.
        /// </summary>
        public void KillTweens()
        {
            foreach (var item in tweenKeeper)
            {
                item.Kill();
            }
            tweenKeeper.Clear();
        }

        public void UpdateLevel()
        {
            // Does nothing before SpawnCard has created the card view.
            if (Card == null)
            {
                return;
            }
            var cardModule = GameSystem.FindModule<CardModule>();

            var cardInServer = cardModule.GetCard(CardData.name);

            var cardView = Card.GetComponent<CardView>();

            cardView.Set(CardData, cardInServer.level);
        }
    }

    /// <summary>
    /// Inspector-tuned timings and distances for the random box presentation. This controller reads
    /// the card move and floating values from it.
    /// </summary>
    public class RandomBoxPresentationData : MonoBehaviour
    {
        [Sirenix.OdinInspector.Title("카드 좌우 이동")]
        public float CardMoveDuration;
        public Ease CardMoveEase;

        /// <summary>
        /// Radius and peak height of the arc in CalculatePosition. The height is reached at angle
        /// π, the slot directly opposite the front.
        /// </summary>
        public float CardMoveRadius;
        public float CardMoveHeight;

        [Sirenix.OdinInspector.Title("카메라 흔들기(샤드 등장)")]
        public float FirstShakeDuration;
        public float FirstShakeStrength;
        public int FirstShakeVibrator;


        [Sirenix.OdinInspector.Title("카메라 흔들기(카드 오픈)")]
        public float ShakeDuration;
        public float ShakeStrength;
        public int ShakeVibrator;

        [Sirenix.OdinInspector.Title("카드 전면 안개 알파")]
        public float BlueFogAlpha;
        public float PurpleFogAlpha;

        [Sirenix.OdinInspector.Title("샤드조각 무중력 연출")]
        public float ShardFloatingPeriod;
        public float ShardFloatingX;
        public float ShardFloatingY;
        public Ease ShardFloatingEase;

        [Sirenix.OdinInspector.Title("카드 무중력 연출")]
        public float CardFloatingPeriod;
        public float CardFloatingX;
        public float CardFloatingY;
        public Ease CardFloatingEase;

        [Sirenix.OdinInspector.Title("첫 등장 시 샤드 회전")]
        public float RotateTime;
        public Ease RotateEasing;


    }
}
