/*
 * Runs the shared part of a random-box card reveal: subclasses supply input handling and layout
 * through the abstract members, while this base spawns card items, wires named timeline hooks for
 * the card-open sequence, plays effects, sound, vibration and camera shake, and drives the
 * card-upgrade UI. UpgradeStatus snapshots one card's upgrade costs and the player's balances.
 * SetupUpgradeIndicators stores a fresh snapshot in CurrentCardUpgradeStatus through
 * UpdateMoneyProfile and then reads it to fill the gauge and price labels. Tweens started here are
 * collected in TweenKeeper so PreClear can kill them, and PostClear destroys spawned content and
 * returns the background effect to the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.AssetBundle;
using ClientMV.CommonTools;
using ClientMV.Cutscene;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Presentation;
using ClientMV.Protocol;
using ClientMV.Sound;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using MoreMountains.NiceVibrations;
using SELRINOR.Network;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace ClientMV.UI.Shop
{
    using static ClientMV.Data.DB;
    using CardType = EvtaRel.Data.CardType;
    using CardRarityData = ClientMV.Data.CardRarityData;
    public abstract class RandomBoxPresentationBase
    {
        /// <summary>
        /// Snapshot of one card's upgrade requirements and the player's current gold and particle
        /// balances, computed once in the constructor and never refreshed, so callers build a new
        /// instance after balances change. If the card row is missing, every field keeps its
        /// default; RequiredCardCount is then 0, so IsMaxLevel is true and IsUpgradeable is false.
        /// </summary>
        public class UpgradeStatus
        {
            public readonly int RequiredGold;
            public readonly int CurrentGold;
            public readonly int RequiredCardCount;
            public readonly int CurrentCardCount;
            /// <summary>
            /// Particle cost that stands in for the missing cards; it can be zero or negative when
            /// enough cards are already owned.
            /// </summary>
            public readonly int RequiredParticleCount;
            public readonly string RequiredParticleName;
            public readonly int CurrentParticleCount;

            public UpgradeStatus(CardData cardData, RandomBoxMainPresentation mainPresentation)
            {
                CardModule cardModule = GameSystem.FindModule<CardModule>();
                CardRow cardRow = cardModule.GetCard(cardData.name);
                // A card the player does not own returns early and leaves all fields at their
                // defaults.
                if (cardRow == null)
                {
                    return;
                }

                // Cards of this name counted by the main presentation are subtracted from the
                // owned extra count below, so CurrentCardCount excludes them.
                int countForUpgrade = mainPresentation.CardCounts[cardData.name];

                MoneyModule.GetMoneyQuery moneyQuery = new MoneyModule.GetMoneyQuery(MoneyType.Gold.RawValue);
                // A failed query is only logged; Money is still read below, whatever value it
                // holds after the failure.
                if (!moneyQuery.Query())
                {
                    Trace.Error("Invalid Money Type - Gold");
                }
                RequiredGold = CardLevelUpRepository.GetRequiredGold(cardData.rarity, cardRow.level);
                CurrentGold = moneyQuery.Money;
                RequiredCardCount = CardLevelUpRepository.GetRequiredCount(cardData.rarity, cardRow.level);
                // Level 1 needs one more card than the table says, and the current count gets the
                // same +1 below. Example: table gives 2 at level 1, extra is 4 and countForUpgrade
                // is 1, so Required is 3 and Current is 4 + 1 - 1 = 4. At level 3 with table 10,
                // extra 7 and countForUpgrade 2, Required is 10 and Current is 5.
                RequiredCardCount = cardRow.level == 1 ? RequiredCardCount + 1 : RequiredCardCount;
                CurrentCardCount = cardRow.level != 1 ? cardRow.extra - countForUpgrade : cardRow.extra + 1 - countForUpgrade;

                CardRarityData cardRarityData = null;
                if (CardRarityDataRepository.Data.ContainsKey(cardData.rarity))
                {
                    cardRarityData = CardRarityDataRepository.Data[cardData.rarity];
                    RequiredParticleName = cardRarityData.ParticleName;
                    // The shortfall in cards is converted to particles by the rarity's ratio.
                    // Example: Required 10, Current 5, ratio 20 gives 100 particles; with Current
                    // 12 the result is -40.
                    RequiredParticleCount = (RequiredCardCount - CurrentCardCount) * cardRarityData.RatioOfExtraToParticle;
                }
                else
                {
                    // For a rarity missing from the table, the first entry supplies the particle
                    // name and the particle cost is 0, so IsParticleEnough holds for any
                    // non-negative balance.
                    cardRarityData = CardRarityDataRepository.Data.FirstOrDefault().Value;
                    RequiredParticleName = cardRarityData.ParticleName;
                    RequiredParticleCount = 0;
                }

                // The particle balance is looked up by the name taken from the rarity data chosen
                // above.
                MoneyModule.GetMoneyQuery moneyQuery2 = new MoneyModule.GetMoneyQuery(cardRarityData.ParticleName);
                if (!moneyQuery2.Query())
                {
                    Trace.Error("Invalid Money Type - Particle");
                }
                CurrentParticleCount = moneyQuery2.Money;
            }

            /// <summary>
            /// Max level is signalled by a table count below 1. Because level 1 adds one, a card at
            /// level 1 can only be at max level when the table returns a negative count.
            /// </summary>
            public bool IsMaxLevel()
            {
                return RequiredCardCount < 1;
            }

            /// <summary>
            /// Gold is always required; particles can replace missing cards, so either enough cards
            /// or enough particles is accepted.
            /// </summary>
            public bool IsUpgradeable()
            {
                if (IsMaxLevel())
                {
                    return false;
                }

                return (IsCardEnough() || IsParticleEnough())
                        && IsGoldEnough();
            }

            public bool IsGoldEnough()
            {
                return CurrentGold >= RequiredGold;
            }

            public bool IsCardEnough()
            {
                return CurrentCardCount >= RequiredCardCount;
            }

            public bool IsParticleEnough()
            {
                return CurrentParticleCount >= RequiredParticleCount;
            }
        }

        /// <summary>
        /// Taken from the root object in the constructor; it supplies the per-name card counts used
        /// by UpgradeStatus.
        /// </summary>
        protected RandomBoxMainPresentation MainPresentation = null;
        protected RandomBoxComponent Root = null;
        protected RandomBoxPresentationData Data = null;
        public Action OnComplete { get; set; } = null;

        /// <summary>
        /// Nesting counter for SetInputLock; the UI is interactive only while it is below 1.
        /// </summary>
        protected int InputLockCount = 0;
        protected Vector2 StartPosition;
        protected Vector2 EndPosition;
        protected float MoveXDistance = 0f;
        protected float MoveYDistance = 0f;

        /// <summary>
        /// Set by UpdateMoneyProfile and read throughout SetupUpgradeIndicators; null until that
        /// has run once.
        /// </summary>
        protected RandomBoxPresentationBase.UpgradeStatus CurrentCardUpgradeStatus = null;

        /// <summary>
        /// Tweens collected here are killed by PreClear; tweens not added here keep running after a
        /// clear.
        /// </summary>
        protected List<Tween> TweenKeeper = new List<Tween>();
        /// <summary>
        /// Pooled particle effect spawned in the constructor and despawned in PostClear.
        /// </summary>
        private ParticleSystem backgroundEffect = null;
        /// <summary>
        /// Cached by PlayCardTopAnimation after the first lookup or instantiation.
        /// </summary>
        private UpgradeDifferenceIndicator upgradeTopIndicator = null;
        /// <summary>
        /// Hooks that each concrete presentation implements for setup, input and teardown; the
        /// protected helpers below are what they build on.
        /// </summary>
        public abstract void Initialize(List<string> cardList);
        public abstract void OnClickScreen();
        public abstract bool IsClickable();
        public abstract void OnDown();
        public abstract void OnDrag(Vector2 origin, Vector2 delta);
        public abstract void OnDragRelease();
        public abstract void PlayAppear();
        public abstract void OnSkip();
        public abstract void Clear();

        /// <summary>
        /// Requires the root object to carry a RandomBoxMainPresentation component. The space-move
        /// effect is spawned under the background at once and lives until PostClear.
        /// </summary>
        protected RandomBoxPresentationBase(RandomBoxComponent root, RandomBoxPresentationData data)
        {
            Root = root;
            Data = data;
            MainPresentation = root.GetComponent<RandomBoxMainPresentation>();

            GameObject spacemove = EffectPrefabPool.Spawn("Prefabs/Cutscene/RandomBox/Fx_RandomBox_Spacemove", root.Background.transform);
            backgroundEffect = spacemove.GetComponent<ParticleSystem>();
        }

        /// <summary>
        /// May return null when no item is current; SetInputLock then disables the upgrade button.
        /// </summary>
        public abstract RandomBoxItemController GetCurrentItem();

        public void InitializeMousePosition()
        {
            StartPosition = Vector2.zero;
            EndPosition = Vector2.zero;
        }

        /// <summary>
        /// Records where a drag began; overriding subclasses keep StartPosition set only if they
        /// call this base method.
        /// </summary>
        public virtual void OnDragStart(Vector2 origin)
        {
            StartPosition = origin;
        }

        /// <summary>
        /// Toggles the open-all, exit and full-screen tap targets together; the upgrade button is
        /// handled separately by SetInputLock because it depends on the current card.
        /// </summary>
        private void SetUIActive(bool active)
        {
            Root.OpenAllButton.interactable = active;
            Root.ScreenButtonRaycastTarget.SetActive(active);
            Root.ExitButton.interactable = active;
        }

        /// <summary>
        /// Each lock call increments and each unlock decrements, so nested locks release only when
        /// all are undone. Example: lock, lock, unlock leaves the count at 1 and the UI still
        /// locked; a second unlock reaches 0 and enables it. An extra unlock at 0 gives -1, which
        /// is reset to 0 below so the next lock still locks.
        /// </summary>
        public void SetInputLock(bool isLock)
        {
            if (isLock)
            {
                ++InputLockCount;
            }
            else
            {
                --InputLockCount;
            }

            if (1 > InputLockCount)
            {
                SetUIActive(true);
                RandomBoxItemController controller = GetCurrentItem();
                if (controller != null)
                {
                    // On unlock a fresh UpgradeStatus is built so balances changed during the lock
                    // are reflected, and the button is enabled only for an already opened card.
                    RandomBoxPresentationBase.UpgradeStatus status = new RandomBoxPresentationBase.UpgradeStatus(controller.CardData, MainPresentation);
                    Root.UpgradeButton.interactable = controller.IsOpen && status.IsUpgradeable();
                }
                else
                {
                    Root.UpgradeButton.interactable = false;
                }
                // Clamping to 0 here keeps surplus unlocks from cancelling future locks.
                InputLockCount = 0;
            }
            else
            {
                SetUIActive(false);
                Root.UpgradeButton.interactable = false;
            }
        }

        protected void SetShareButtonActive(bool active)
        {
            if (active)
            {
                Root.ShareButton.gameObject.SetActive(true);
            }
            else
            {
                Root.ShareButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Kill(false) stops each tween without completing it, so their OnComplete callbacks do not
        /// run.
        /// </summary>
        protected void PreClear()
        {
            foreach (Tween t in TweenKeeper)
            {
                t.Kill(false);
            }
            TweenKeeper.Clear();
        }

        /// <summary>
        /// Children are copied into a list first, then destroyed from the last one; Object.Destroy
        /// takes effect at the end of the frame.
        /// </summary>
        protected void PostClear()
        {
            List<GameObject> removes = new List<GameObject>();
            for (int i = 0; i < Root.Contents.childCount; ++i)
            {
                removes.Add(Root.Contents.GetChild(i).gameObject);
            }

            while (removes.Count != 0)
            {
                GameObject target = removes.RemoveLast();
                UnityEngine.Object.Destroy(target);
            }
            EffectPrefabPool.Despawn(backgroundEffect, true);
        }

        /// <summary>
        /// Drains the caller's list from its end, so the list is empty afterwards.
        /// </summary>
        protected void ClearCardAnchors(List<RandomBoxItemController> anchorList)
        {
            while (anchorList.Count != 0)
            {
                RandomBoxItemController target = anchorList.RemoveLast();
                ClearCardAnchor(target);
            }
        }

        /// <summary>
        /// Null entries are skipped; tweens are killed before the item clears itself and goes back
        /// to the pool.
        /// </summary>
        protected void ClearCardAnchor(RandomBoxItemController anchor)
        {
            if (anchor == null)
            {
                return;
            }

            anchor.KillTweens();
            anchor.Clear();
            EffectPrefabPool.Despawn(anchor, true);
        }

        /// <summary>
        /// Returns one CardData per name in input order, keeping duplicates.
        /// </summary>
        protected List<CardData> GetCardDatas(List<string> cardList)
        {
            List<CardData> cardDatas = new List<CardData>();

            foreach (string cardName in cardList)
            {
                cardDatas.Add(GetCardData(cardName));
            }

            return cardDatas;
        }

        protected CardData GetCardData(string cardName)
        {
            return CardDataRepository.GetCardData(cardName);
        }

        #region Sort
        /// <summary>
        /// Per-rarity pool of shard shape suffixes not yet handed out, consumed by
        /// GetRandomShardShapeType.
        /// </summary>
        private Dictionary<CardRarity, List<string>> typeDictionary = new Dictionary<CardRarity, List<string>>();

        /// <summary>
        /// Higher rarity enum values come first. List.Sort is not stable, so cards of equal rarity
        /// can change relative order.
        /// </summary>
        protected void SortCardRarityOrderDesc(List<CardData> cardDataList)
        {
            cardDataList.Sort((a, b) => {
                return a.rarity > b.rarity ? -1 : (a.rarity < b.rarity ? 1 : 0);
            });
        }

        /// <summary>
        /// Lower rarity enum values come first; equal rarities are likewise not kept in order.
        /// </summary>
        protected void SortCardRarityOrderAsce(List<CardData> cardDataList)
        {
            cardDataList.Sort((a, b) => {
                return a.rarity > b.rarity ? 1 : (a.rarity < b.rarity ? -1 : 0);
            });
        }
        #endregion

        /// <summary>
        /// Creates one item per CardData in list order; each draws its own shard shape, so the
        /// order affects which shapes repeat.
        /// </summary>
        protected List<RandomBoxItemController> CreateItems(List<CardData> cardDataList)
        {
            List<RandomBoxItemController> controllers = new List<RandomBoxItemController>();
            foreach (CardData cardData in cardDataList)
            {
                controllers.Add(CreateItem(cardData));
            }

            return controllers;
        }

        /// <summary>
        /// Epic cards use the purple prefab and every other rarity the default one. The item is
        /// spawned under Contents, pushed to z 3000 and kept hidden until PlayCardOpen shows the
        /// card.
        /// </summary>
        protected RandomBoxItemController CreateItem(CardData cardData)
        {
            string path = "Prefabs/Cutscene/RandomBox/ItemPrefab";
            if (CardRarity.Epic == cardData.rarity)
            {
                path = "Prefabs/Cutscene/RandomBox/ItemPrefab_Purple";
            }
            GameObject obj = EffectPrefabPool.Spawn(path, Root.Contents.transform);
            obj.SetActive(true);

            RandomBoxItemController controller = obj.GetComponent<RandomBoxItemController>();
            controller.Initialize(cardData, Data, GetRandomShardShapeType(cardData.rarity), MainPresentation);

            controller.transform.localPosition = obj.transform.localPosition.OverrideZ(3000);

            controller.SetCardVisible(false);
            return controller;
        }

        /// <summary>
        /// Draws suffixes without replacement and refills the pool once it is empty, so every run
        /// of three items of one rarity gets three different shapes. Example: a Rare draws _B and
        /// leaves _A and _C, the next gets one of those, the third gets the last, and the fourth
        /// refills the pool. Random.Range with ints excludes its upper bound, so the index stays
        /// inside the list.
        /// </summary>
        private string GetRandomShardShapeType(CardRarity rarity)
        {
            if (typeDictionary.ContainsKey(rarity) == false || typeDictionary[rarity].Count == 0)
            {
                typeDictionary[rarity] = new List<string>() { "_A", "_B", "_C" };
            }

            List<string> list = typeDictionary[rarity];
            string result = list[UnityEngine.Random.Range(0, list.Count)];

            list.Remove(result);

            return result;
        }

        /// <summary>
        /// The canvas is switched to world space for the length of the shake and back to
        /// ScreenSpaceCamera on completion, so it does not move along with the shaking camera. If
        /// the tween is killed through PreClear, the restore does not run.
        /// </summary>
        protected void ShakeCamera(float duration, float strength, int vibrator, Action onCompleteShake = null)
        {
            Root.MainCanvas.renderMode = RenderMode.WorldSpace;

            var tween = Root.MainCamera.transform.DOShakePosition(duration, strength, vibrator);
            tween.OnComplete(() =>
            {
                Root.MainCanvas.renderMode = RenderMode.ScreenSpaceCamera;
                if (onCompleteShake != null)
                {
                    onCompleteShake();
                }
            });
            TweenKeeper.Add(tween);
        }

        /// <summary>
        /// Only Epic and Rare trigger haptics; every other rarity is silent.
        /// </summary>
        protected void VibrateDevice(CardRarity rarity)
        {
            if (rarity == CardRarity.Epic)
            {
                VibrationModule.VibrateDevice(HapticTypes.Failure, VibrationModule.VibrationConfig.Etc);
            }
            else if (rarity == CardRarity.Rare)
            {
                VibrationModule.VibrateDevice(HapticTypes.MediumImpact, VibrationModule.VibrationConfig.Etc);
            }
        }

        /// <summary>
        /// Pauses the card-open timeline, plays a cut-in with this card's art and registers a
        /// speech-bubble hook on it. That hook resumes the paused timeline and destroys the cut-in
        /// after 1.8 seconds, so the card reveal stays held until then.
        /// </summary>
        protected void PlayCharacterCutIn(RandomBoxItemController cardAnchor)
        {
            PlayableDirectorHelper cardOpenHelper = cardAnchor.Helper;
            cardOpenHelper.Pause();
            string cardName = cardAnchor.CardData.name;
            // Runs on the spawned cut-in object before it plays: it sets the background sprite and
            // puts the character sprite on every Image under the Character child.
            Action<GameObject> setImageSpriteAction = (obj) =>
            {
                Image backImage = obj.FindChildByName<Image>("BackImage");
                backImage.sprite = AssetBundleManager.LoadCardAsset<Sprite>(cardName, "bg");
                GameObject character = obj.FindChildByName("Character");
                Image[] images = character.GetComponentsInChildren<Image>();
                Sprite characterSprite = AssetBundleManager.LoadCardAsset<Sprite>(cardName, "character");
                foreach (Image image in images)
                {
                    image.sprite = characterSprite;
                    image.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);
                }
            };

            CardData cardData = cardAnchor.CardData;
            PlayableDirectorHelper cutIn = DirectorTool.PlayOnce("Prefabs/Cutscene/RandomBox/Fx_RandomBox_CutIn2",
                Root.UiCanvas.transform, setImageSpriteAction, null, false);

            // Base bubble offset; its x sign is flipped to follow the face side. Example:
            // AllPoint.x 25 gives x -170, AllPoint.x -40 gives x 170; Mathf.Sign returns 1 for 0.
            Vector2 speechBubbleLocalPosition = new Vector2(-170f, 60f);

            cutIn.ActionPool["PlaySpeechBubble"] = new Action<float>((duration) =>
            {
                // Character offset plus face position gives the face point in the card helper's
                // local space, which TransformPoint turns into the world anchor for the bubble.
                Vector2 CharacterPoint = CardDataRepository.FindCardIllustViewData(cardData.name).CharacterOffset.ToVector2();
                Vector2 FacePoint = CardDataRepository.FindCardViewFaceData(cardData.name).FacePosition.ToVector2();
                Vector2 AllPoint = CharacterPoint + FacePoint;

                Vector3 position = cardOpenHelper.transform.TransformPoint(AllPoint);

                string speechText = LocalizationDataRepository.TranslateText(cardData.finishWordKey);
                SpeechBubble speechBubble = EffectPrefabPool.Spawn("Prefabs/Cutscene/SpeechBubble",
                    Root.SpeechBubbleHolder.transform).GetComponent<SpeechBubble>();

                // The bubble starts hidden and is shown only for non-empty finish text; with empty
                // text it is despawned when the delay ends.
                speechBubble.SetActive(false);

                if (speechText.IsNullOrEmpty() == false)
                {
                    speechBubble.SetActive(true);
                    speechBubble.transform.localPosition = new Vector3(Mathf.Sign(AllPoint.x) *
                    speechBubbleLocalPosition.x, speechBubbleLocalPosition.y);
                    speechBubble.Initialize(SpeechBubbleType.Auto, cardData.name, speechText, position);
                    speechBubble.TextRaycastTarget = true;
                    speechBubble.PlayAppearance();
                }

                Transform character = cutIn.transform.FindChildByName("Character6");
                foreach (Image image in character.GetComponentsInChildren<Image>())
                {
                    Vector2 screenSize = Root.UiCanvas.GetSize();
                    // Images under Character6 are scaled to the canvas height relative to 1480.
                    // Example: a canvas 1850 high gives factor 1.25 and a target height of 900.
                    float height = screenSize.y / 1480f;
                    image.ResizeImageWithHeight(height * 720f);
                }
                float delayTime = 1.8f;
                // DOKill(true) completes earlier tweens on the character first, so the scale
                // captured next is the settled one; the zoom to 1.4 runs 2.3 seconds linearly and
                // then snaps back to that scale.
                character.DOKill(true);
                Vector3 initScale = character.localScale;
                character.DOScale(Vector3.one * 1.4f, delayTime + 0.5f).OnComplete(() =>
                {
                    character.localScale = initScale;
                }).SetEase(Ease.Linear);

                Transform shakeTarget = cutIn.transform.FindChildByName("Character");
                var tween = shakeTarget.DOShakePosition(0.3f, 30f, 60).SetDelay(0.1f);
                // After the delay the paused card timeline resumes: with text, only once the
                // bubble has finished disappearing; without text, at once.
                Sequence seq = IxmeZa.DOVirtualEx.DelayedCallFix(delayTime, () =>
                {
                    if (speechText.IsNullOrEmpty() == false)
                    {
                        speechBubble.PlayDisappearance(true, () =>
                        {
                            cardOpenHelper.Play();
                            DirectorTool.Destroy(cutIn.gameObject);
                        });
                    }
                    else
                    {
                        EffectPrefabPool.Despawn(speechBubble, true);
                        cardOpenHelper.Play();
                        DirectorTool.Destroy(cutIn.gameObject);
                    }
                });

                // Only this delayed call goes into TweenKeeper; the zoom and shake tweens are not
                // tracked.
                TweenKeeper.Add(seq);
            });
        }

        /// <summary>
        /// Maps a horizontal drag distance linearly to an angle in radians, so dragging half the
        /// screen width equals asin(halfWidth / CardMoveRadius). Example: width 1080 and radius
        /// 1080 give asin(0.5) of about 0.524 rad, and a 270 pixel drag gives about 0.262 rad.
        /// Mathf.Asin returns NaN when half the width exceeds the radius.
        /// </summary>
        protected float DistanceToAngle(float distance)
        {
            float screencenter = Screen.width / 2.0f;
            float sizeRatio = screencenter / Data.CardMoveRadius;
            float angle = Mathf.Asin(sizeRatio);
            float value = angle / screencenter * distance;

            return value;
        }

        /// <summary>
        /// The second modulo corrects C#'s negative remainder so the index always lands in [0,
        /// length). Example: current 1, move -3, length 5 gives -2, then 3. A length of 0 throws
        /// DivideByZeroException.
        /// </summary>
        protected int GetRotationIndex(int current, int move, int length)
        {
            int result = (current + move) % length;
            result = (result + length) % length;
            return result;
        }

        /// <summary>
        /// The timeline hooks must be registered before the open sequence plays, otherwise its
        /// named actions find no handler.
        /// </summary>
        protected PlayableDirectorHelper PlayCardOpen(RandomBoxItemController current)
        {
            current.SetCardVisible(true);

            SetTimelineActionTracks(current);

            current.PlayOpenSequence();
            return current.Helper;
        }

        /// <summary>
        /// Registers the named timeline actions for this item; each receives the clip duration. The
        /// rarity name is the key passed to ColorSelector so the effects take the rarity's colour,
        /// and spawned effects are added to the item's despawn list so they are released with it.
        /// </summary>
        private void SetTimelineActionTracks(RandomBoxItemController current)
        {
            PlayableDirectorHelper helper = current.Helper;
            string currentRarity = current.CardData.rarity.ToString();
            helper.ActionPool["ShardWhite"] = new Action<float>((duration) =>
            {
                current.SetMeshEmission(0f, 1f, duration);
            });

            helper.ActionPool["PlayFrontGlow"] = new Action<float>((duration) =>
            {
                current.PlayAura();
                var card = current.transform.FindChildByName("Card");

                var fx = EffectTool.PlayOnce("Prefabs/Cutscene/RandomBox/Fx_RandomBox_FrontGlow", card.transform);
                ColorSelector.Set(fx, currentRarity);

                current.AddDespawnList(fx);
            });

            helper.ActionPool["PlayFrontSpark"] = new Action<float>((duration) =>
            {
                var card = helper.transform.FindChildByName("Card");
                var fx = EffectTool.PlayLoop("Prefabs/Cutscene/RandomBox/Fx_RandomBox_FrontSpark", card.transform);
                fx.transform.SetAsLastSibling();

                ColorSelector.Set(fx, currentRarity);

                current.AddDespawnList(fx);
            });

            helper.ActionPool["PlayCharacterCutIn"] = new Action<float>((duration) =>
            {
                // Relies on rarity enum order: Rare and every higher value get the cut-in, lower
                // ones skip it.
                if (current.CardData.rarity >= CardRarity.Rare)
                {
                    PlayCharacterCutIn(current);
                }
            });

            helper.ActionPool["ShakeCamera"] = new Action<float>((duration) =>
            {
                ShakeCamera(Data.ShakeDuration, Data.ShakeStrength, Data.ShakeVibrator);
            });

            // At this point the card is revealed: the upgrade UI appears with the gauge animation
            // and the entry experience bar, and vibration follows 0.1 seconds later.
            helper.ActionPool["UpgradeIndicatorActive"] = new Action<float>((duration) =>
            {
                SetupUpgradeIndicators(current.CardData, current, true, true);
                SetShareButtonActive(true);
                IxmeZa.DOVirtualEx.DelayedCallFix(0.1f, () =>
                {
                    VibrateDevice(current.CardData.rarity);
                });
            });
        }

        /// <summary>
        /// Picks the sound group by rarity, with no sound for any other value, and vibrates. The
        /// curtain effect is Epic-purple or default; Simulate(0) then Play restarts it from its
        /// first frame, and it is placed at z -200 while items sit at z 3000.
        /// </summary>
        protected GameObject PlayCardOpenEffect(CardRarity rarity)
        {
            if (rarity == CardRarity.Common || rarity == CardRarity.Uncommon)
            {
                SoundModule.PlaySoundGroup("BGM_RandomBox_Common");
            }
            else if (rarity == CardRarity.Rare)
            {
                SoundModule.PlaySoundGroup("BGM_RandomBox_Rare");
            }
            else if (rarity == CardRarity.Epic)
            {
                SoundModule.PlaySoundGroup("BGM_RandomBox_Epic");
            }
            VibrateDevice(rarity);

            string path = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_FrontCurtain";
            if (CardRarity.Epic == rarity)
            {
                path = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_FrontCurtain_Purple";
            }

            GameObject obj = EffectTool.PlayOnce(path, Root.Contents.transform);
            ParticleSystem fx = obj.GetComponent<ParticleSystem>();
            fx.Simulate(0f);
            fx.Play();
            obj.transform.localPosition = obj.transform.localPosition.OverrideZ(-200f);

            return obj;
        }

        protected void ShuffleAnimationsElaspedTime(List<RandomBoxItemController> list)
        {
            foreach (RandomBoxItemController controller in list)
            {
                ShuffleAnimationElaspedTime(controller);
            }
        }

        /// <summary>
        /// Jumps each shard animator to a random point in its cycle so several shards do not
        /// animate in step.
        /// </summary>
        protected void ShuffleAnimationElaspedTime(RandomBoxItemController cardAnchor)
        {
            HolderableAnimator[] anims = cardAnchor.Shard.transform.GetComponentsInChildren<HolderableAnimator>();
            foreach (HolderableAnimator anim in anims)
            {
                anim.JumpTime(UnityEngine.Random.Range(0, anim.Duration));
            }
        }

        /// <summary>
        /// The effect is mirrored by a 180 degree Y rotation for negative moves so it follows the
        /// drag direction.
        /// </summary>
        protected void PlayBackgroundEffect(int move)
        {
            backgroundEffect.Play();
            backgroundEffect.transform.localEulerAngles = new Vector3(0f, move < 0 ? 180 : 0, 0f);
        }

        protected void HideUpgradeIndicators()
        {
            Root.UpgradeStatus.gameObject.SetActive(false);
            Root.UpgradeButton.gameObject.SetActive(false);
            Root.GoldPriceText.gameObject.SetActive(false);
            Root.ParticlePriceText.gameObject.SetActive(false);
            Root.ParticlePriceIconSelector.gameObject.SetActive(false);
            Root.MoneyProfileGroup.SetActive(false);
            Root.ExpIndicator.SetActive(false);
        }

        /// <summary>
        /// Fills the upgrade panel for one card. It returns without touching the UI when the player
        /// does not own the card. UpdateMoneyProfile must run before CurrentCardUpgradeStatus is
        /// read because it replaces that snapshot. showGaugeAnimation chooses between the reveal
        /// animation and a static refresh, and isCardEnter also shows the experience bar. The
        /// upgrade button is rebound to this card on every call.
        /// </summary>
        protected void SetupUpgradeIndicators(CardData cardData, RandomBoxItemController controller, bool showGaugeAnimation, bool isCardEnter = false)
        {
            CardModule cardModule = GameSystem.FindModule<CardModule>();

            CardRow cardInfo = cardModule.GetCard(cardData.name);
            if (cardInfo == null)
            {
                return;
            }

            Root.MoneyProfileGroup.SetActive(true);

            UpdateMoneyProfile(cardData);

            ServerDataModule serverDataModule = GameSystem.FindModule<ServerDataModule>();
            string nickname = serverDataModule.UserName;
            UserLevelDataModule userDataModule = GameSystem.FindModule<UserLevelDataModule>();
            int level = userDataModule.Level;

            var levelTable = ClientMV.Data.LevelTableData.GetLevelTableData();
            int maxCount = 0;
            int currentCount = 0;

            // At max user level the bar shows progress toward the extra-experience constant
            // instead of the level table's requirement.
            if (level == levelTable.MaxUserLevel)
            {
                string progressRow = "ExtraExp";
                ProgressRewardRow row = serverDataModule.User.ProgressRewardRow.ReadByKey(progressRow);
                if (row != null)
                {
                    currentCount = row.progress;
                }
                else
                {
                    currentCount = 0;
                }
                maxCount = DB.CommonConstants["ExtraExp"];
            }
            else
            {
                currentCount = userDataModule.Exp;
                // The level table is indexed by the current level, and its requiredExp is the bar
                // maximum.
                maxCount = levelTable.levelTable[level].requiredExp;
            }

            if (isCardEnter)
            {
                Root.ExpIndicator.SetActive(true);
                Root.ExpIndicator.Initialize(nickname, level, currentCount, maxCount, levelTable.MaxUserLevel);
            }

            if (CurrentCardUpgradeStatus.IsMaxLevel() == false)
            {
                Root.UpgradeGauge.SetActive(true);
                Root.UpgradeButton.SetActive(true);
                Root.GoldPriceText.SetActive(true);

                if (showGaugeAnimation)
                {
                    // Animates from one card fewer to the current count, showing the new card
                    // arrive. Example: Current 5 and Required 10 animate the gauge from 4/10 to
                    // 5/10.
                    var tween = PlayIncreaseAnimations(CurrentCardUpgradeStatus.CurrentCardCount - 1,
                        CurrentCardUpgradeStatus.CurrentCardCount,
                        CurrentCardUpgradeStatus.RequiredCardCount, null);
                    if (tween != null)
                    {
                        // The tween is registered under the gauge's hash so a later static refresh
                        // can find and stop it.
                        ActiveTweenPool.Instance.Add(Root.UpgradeGauge.GetHashCode(), tween);
                        TweenKeeper.Add(tween);
                    }
                    Root.UpgradeButton.interactable = CurrentCardUpgradeStatus.IsUpgradeable();
                    if (CurrentCardUpgradeStatus.IsUpgradeable() == false)
                    {
                        Root.UpgradeButton.GetComponent<StatusSelector>().Set("Disabled");
                    }
                }
                else
                {
                    // A still-running gauge animation would overwrite the static values set below,
                    // so it is killed first.
                    var tween = ActiveTweenPool.Instance.FindTween(Root.UpgradeGauge.GetHashCode());
                    if (tween != null && tween.IsPlaying())
                    {
                        tween.Kill();
                    }
                    Root.UpgradeStatus.Set(CurrentCardUpgradeStatus.IsCardEnough() == false ? "UnUpgradeable" : "Upgradeable");
                    Root.UpgradeGaugeText.CheckDefaultFont().text = string.Format("{0}/{1}", CurrentCardUpgradeStatus.CurrentCardCount, CurrentCardUpgradeStatus.RequiredCardCount);
                    Root.UpgradeGauge.Value = (float)CurrentCardUpgradeStatus.CurrentCardCount / (float)CurrentCardUpgradeStatus.RequiredCardCount;
                    // While input is locked the button stays disabled; SetInputLock re-evaluates
                    // it on unlock.
                    if (InputLockCount < 1)
                        Root.UpgradeButton.interactable = CurrentCardUpgradeStatus.IsUpgradeable();
                }
                Root.GoldPriceText.color = CurrentCardUpgradeStatus.IsGoldEnough() == false ? Color.red : Color.white;
                Root.GoldPriceText.CheckDefaultFont().text = CurrentCardUpgradeStatus.RequiredGold.ToString();

                // Particle prices are shown only when cards alone fall short, since then particles
                // are the alternative.
                if (CurrentCardUpgradeStatus.IsCardEnough() == false)
                {
                    Root.ParticlePriceText.SetActive(true);
                    Root.ParticlePriceIconSelector.SetActive(true);

                    Root.ParticlePriceText.CheckDefaultFont().text = CurrentCardUpgradeStatus.RequiredParticleCount.ToString();
                    Root.ParticlePriceText.color = CurrentCardUpgradeStatus.IsParticleEnough() == false ? Color.red : Color.white;
                    Root.ParticlePriceIconSelector.Set(CurrentCardUpgradeStatus.RequiredParticleName);
                }
                else
                {
                    Root.ParticlePriceText.SetActive(false);
                    Root.ParticlePriceIconSelector.SetActive(false);
                }
            }
            else
            {
                // At max level the gauge is full and shows the surplus card count, for example +3,
                // with upgrading disabled.
                Root.UpgradeGauge.SetActive(true);
                Root.UpgradeButton.SetActive(true);
                Root.UpgradeButton.interactable = false;
                Root.UpgradeButton.transform.GetComponent<StatusSelector>().Set("Disabled");
                Root.UpgradeStatus.Set("UnUpgradeable");
                Root.UpgradeGaugeText.CheckDefaultFont().text = string.Format("+{0}", CurrentCardUpgradeStatus.CurrentCardCount);
                Root.UpgradeGauge.Value = 1;

                Root.ParticlePriceText.SetActive(false);
                Root.ParticlePriceIconSelector.SetActive(false);
                Root.GoldPriceText.SetActive(false);
            }

            // Clearing old listeners keeps an earlier card's request from also firing on this
            // click.
            Root.UpgradeButton.onClick.RemoveAllListeners();
            Root.UpgradeButton.onClick.AddListener(() =>
            {
                // Input stays locked until the success completion or the failure handler unlocks
                // it.
                SetInputLock(true);
                CardLevelUpModule.RequestCustomCardLevelUp message = new CardLevelUpModule.RequestCustomCardLevelUp();
                message.CardName = cardData.name;
                message.Level = cardInfo.level;
                message.OnSuccess = (bonusExp) =>
                {
                    PlayableDirectorHelper directorHelper = DirectorTool.PlayOnce("Prefabs/FX/Fx_CardUpGrade", Root.Contents, null, null, true);
                    var director = directorHelper.GetComponent<PlayableDirector>();
                    foreach (var binding in director.playableAsset.outputs)
                    {
                        if (binding.sourceObject is Timeline.GeneratedAnimationTrack)
                        {
                            // The first generated animation track of the upgrade effect is bound
                            // to the current item so the effect animates that card.
                            director.SetGenericBinding(binding.sourceObject, GetCurrentItem().gameObject);
                            break;
                        }
                    }
                    VibrationModule.VibrateDevice(HapticTypes.MediumImpact, VibrationModule.VibrationConfig.Etc);

                    // Values are read again after the server confirms, so the card level and
                    // experience figures are those after the level-up.
                    int cardLevel = cardModule.GetCard(cardData.name).level;

                    int nextLevel = userDataModule.Level;
                    var nextLevelTable = ClientMV.Data.LevelTableData.GetLevelTableData();
                    int nextValue = 0;
                    int nextMaxValue = 0;
                    if (nextLevel == nextLevelTable.MaxUserLevel)
                    {
                        string progressRow = "ExtraExp";
                        ProgressRewardRow row = serverDataModule.User.ProgressRewardRow.ReadByKey(progressRow);
                        if (row != null)
                        {
                            nextValue = row.progress;
                        }
                        else
                        {
                            nextValue = 0;
                        }
                        nextMaxValue = DB.CommonConstants["ExtraExp"];
                    }
                    else
                    {
                        nextValue = userDataModule.Exp;
                        nextMaxValue = nextLevelTable.levelTable[nextLevel].requiredExp;
                    }
                    PlayCardTopAnimation(cardData.name, cardLevel, bonusExp, () =>
                    {
                        Root.ExpIndicator.PlayIncreaseAnimation(nextLevel, nextValue, nextMaxValue);
                    });

                    // The ChangeCard timeline hook and a 0.5 second timer both finish the upgrade;
                    // this flag lets whichever runs first do it and makes the other return, so the
                    // unlock and popup happen once.
                    bool isComplete = false;

                    directorHelper.ActionPool["ChangeCard"] = new Action<float>((float obj) =>
                    {
                        if (isComplete)
                            return;

                        isComplete = true;
                        CardRow newCardInfo = cardModule.GetCard(cardData.name);
                        controller.ChangeCard(cardData, newCardInfo.level);
                        SetInputLock(false);
                        SetupUpgradeIndicators(cardData, controller, false, false);
                        LevelUpPopupMessage popupMessage = new LevelUpPopupMessage();
                        popupMessage.UseTopmostLayer = true;
                        popupMessage.Dispatch();
                    });

                    IxmeZa.DOVirtualEx.DelayedCallFix(0.5f, () =>
                    {
                        if (isComplete)
                            return;

                        isComplete = true;

                        CardRow newCardInfo = cardModule.GetCard(cardData.name);
                        controller.ChangeCard(cardData, newCardInfo.level);
                        SetInputLock(false);
                        SetupUpgradeIndicators(cardData, controller, false, false);
                        LevelUpPopupMessage popupMessage = new LevelUpPopupMessage();
                        popupMessage.UseTopmostLayer = true;
                        popupMessage.Dispatch();
                    });
                };
                // On failure the lock is released and the panel refreshed from the unchanged data.
                message.OnFailure = () =>
                {
                    SetInputLock(false);
                    SetupUpgradeIndicators(cardData, controller, false, false);
                };
                message.Dispatch();
            });
        }

        /// <summary>
        /// Sets the gauge to beforeCount and tweens it to afterCount over 0.8 seconds, updating the
        /// text and status at the end. When beforeCount already meets needCount it jumps to the
        /// final text, runs onComplete at once and returns null, so callers must handle a null
        /// tween. Example: 4, 5, 10 tweens the gauge from 0.4 to 0.5, with values capped at 1
        /// during the tween.
        /// </summary>
        protected Tween PlayIncreaseAnimations(int beforeCount, int afterCount, int needCount, Action onComplete)
        {
            Root.UpgradeGaugeText.CheckDefaultFont().text = string.Format("{0}/{1}", beforeCount, needCount);
            Root.UpgradeStatus.Set(beforeCount < needCount ? "UnUpgradeable" : "Upgradeable");
            float _needCount = (float)needCount;
            Root.UpgradeGauge.Value = (float)beforeCount / _needCount;
            if (beforeCount >= needCount)
            {
                Root.UpgradeGaugeText.CheckDefaultFont().text = string.Format("{0}/{1}", afterCount, needCount);
                if (onComplete != null)
                {
                    onComplete();
                }
                return null;
            }
            Tweener tween = DOTweenEx.ToFloat((float)beforeCount / _needCount, (float)afterCount / _needCount, 0.8f,
                (float f) =>
                {
                    Root.UpgradeGauge.Value = Mathf.Min(1f, f);
                }).OnComplete(() =>
                {
                    Root.UpgradeGaugeText.CheckDefaultFont().text = string.Format("{0}/{1}", afterCount, needCount);
                    Root.UpgradeStatus.Set(afterCount < needCount ? "UnUpgradeable" : "Upgradeable");
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
            return tween;
        }

        /// <summary>
        /// Replaces CurrentCardUpgradeStatus with a fresh snapshot and shows the gold and particle
        /// balances from it.
        /// </summary>
        protected void UpdateMoneyProfile(CardData cardData)
        {
            CurrentCardUpgradeStatus = new RandomBoxPresentationBase.UpgradeStatus(cardData, MainPresentation);

            Root.GoldCountText.CheckDefaultFont().text = ValueTextUpdater.GetLocaleValue(CurrentCardUpgradeStatus.CurrentGold);
            Root.ParticleIconSelector.Set(CurrentCardUpgradeStatus.RequiredParticleName);
            Root.ParticleCountText.CheckDefaultFont().text = ValueTextUpdater.GetLocaleValue(CurrentCardUpgradeStatus.CurrentParticleCount);
        }

        /// <summary>
        /// Shows stat gains and reward experience over the card, then sends a trail toward the
        /// experience bar and calls onComplete through it. The indicator is found or created once
        /// and cached; a new instance is centred and placed 462 units above the middle, with its
        /// timings set.
        /// </summary>
        protected void PlayCardTopAnimation(string cardName, int endLevel, int rewardExp, Action onComplete = null)
        {
            CardData card = CardDataRepository.GetCardData(cardName);
            if (upgradeTopIndicator == null)
            {
                upgradeTopIndicator = (UpgradeDifferenceIndicator)Root.NonCaptureGroup.FindChildByName(typeof(UpgradeDifferenceIndicator), "UpgradeTop");
                if (upgradeTopIndicator == null)
                {
                    GameObject prefab = BundleResources.Load<GameObject>("Prefabs/UI/UpgradeTop");
                    upgradeTopIndicator = UnityEngine.Object.Instantiate(prefab, Root.NonCaptureGroup.transform).GetComponent<UpgradeDifferenceIndicator>();
                    upgradeTopIndicator.transform.name = "UpgradeTop";
                    RectTransform rect = upgradeTopIndicator.transform.GetComponent<RectTransform>();
                    rect.anchorMax = new Vector2(0.5f, 0.5f);
                    rect.anchorMin = new Vector2(0.5f, 0.5f);
                    rect.pivot = new Vector2(0.5f, 0.5f);
                    rect.anchoredPosition = new Vector2(0.0f, 462f);
                    upgradeTopIndicator.EnlargedDuration = 0.3f;
                    upgradeTopIndicator.IdleDuration = 0.5f;
                    upgradeTopIndicator.MainFadeDuration = 0.3f;
                }
            }

            upgradeTopIndicator.gameObject.SetActive(true);

            upgradeTopIndicator.ControlSingleTextGroup("LeftText", true);
            upgradeTopIndicator.ControlSingleTextGroup("CenterText", true);
            upgradeTopIndicator.ControlSingleTextGroup("RightText", true);
            upgradeTopIndicator.ResetCanvasGroupAlpha();
            // Event cards show only the experience value in the centre slot; other cards show
            // attack, health and experience.
            if (card.cardType == CardType.EventCard)
            {
                upgradeTopIndicator.ControlSingleTextGroup("LeftText", false);
                upgradeTopIndicator.PlaySingleTextGroupAppear("CenterText", rewardExp, "exp", Color.white);
                upgradeTopIndicator.ControlSingleTextGroup("RightText", false);

                GameObject target = upgradeTopIndicator.GetChild("CenterText");
                upgradeTopIndicator.PlayTrailEffect(Root.MainCanvas.transform, target.transform.position, Root.ExpIndicator.TrailEndPivot.transform.position, onComplete);
            }
            else
            {
                // Colours for the attack and health values are parsed from hex strings.
                ColorUtility.TryParseHtmlString("#FFCC00FF", out Color atk);
                ColorUtility.TryParseHtmlString("#F63410FF", out Color hp);

                // Gains are the difference between the stats at endLevel - 1 and at endLevel.
                // Example: endLevel 3 shows the growth from level 2 to level 3.
                int beforeAtk = DuelCalculator.GetCharacterAttackByLevel(card.atk, CardLevelEnhanceDataRepository.EnhanceTable, endLevel - 1, card.rarity, 0);
                int beforeHp = DuelCalculator.GetCharacterHpByLevel(card.hp, CardLevelEnhanceDataRepository.EnhanceTable, endLevel - 1, card.rarity, 0);
                int afterAtk = DuelCalculator.GetCharacterAttackByLevel(card.atk, CardLevelEnhanceDataRepository.EnhanceTable, endLevel, card.rarity, 0);
                int afterHp = DuelCalculator.GetCharacterHpByLevel(card.hp, CardLevelEnhanceDataRepository.EnhanceTable, endLevel, card.rarity, 0);
                upgradeTopIndicator.PlaySingleTextGroupAppear("LeftText", afterAtk - beforeAtk, "atk", atk, false);
                upgradeTopIndicator.PlaySingleTextGroupAppear("CenterText", afterHp - beforeHp, "hp", hp, false);
                upgradeTopIndicator.PlaySingleTextGroupAppear("RightText", rewardExp, "exp", Color.white, true);

                GameObject target = upgradeTopIndicator.GetChild("RightText");
                upgradeTopIndicator.PlayTrailEffect(Root.MainCanvas.transform, target.transform.position, Root.ExpIndicator.TrailEndPivot.transform.position, onComplete);
            }
        }
    }
}
