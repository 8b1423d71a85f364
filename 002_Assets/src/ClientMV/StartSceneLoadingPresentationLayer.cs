namespace ClientMV
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ClientMV.AssetBundle;
    using EvtaRel.Data;
    using Melvezo;
    using DG.Tweening;
    using Newtonsoft.Json;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Loading중에 나오는 랜덤 초상화 PresentationLayer.
    /// </summary>
    public class StartSceneLoadingPresentationLayer : MonoBehaviour
    {
        /// <summary>
        /// 배경 초상화.
        /// </summary>
        public StartSceneLoadingPresentationPortrait Background;

        /// <summary>
        /// 초상화 리스트.
        /// </summary>
        public StartSceneLoadingPresentationPortrait[] PresentationPortraits;

        /// <summary>
        /// 등장 시켜서는 안되는 캐릭터 리스트.
        /// </summary>
        public string[] BlackList;

        /// <summary>
        /// 초상화 페이드 인/아웃 속도.
        /// </summary>
        public float FadeDuration = 0.2f;

        /// <summary>
        /// 배경 바뀌는 주기.
        /// </summary>
        public float SwapBGInterval = 3f;

        /// <summary>
        /// 초상화 군집의 변경 주기
        /// </summary>
        public float CycleInterval = 1f;

        /// <summary>
        /// 초상화 군집에서 개별 초상화 변경 주기
        /// </summary>
        public float SwapWaveInterval = 0.1f;

        /// <summary>
        /// 초상화에 정렬 기준.
        /// </summary>
        public bool UseFacePosition;

        /// <summary>
        /// The least amount of the loaded bundle count in order to start presenting
        /// </summary>
        private int LeastNumberOfCardImages = 20;

        /// <summary>
        /// Bundle에서 불러온, 캐릭터의 초상화 번들 사전..
        /// </summary>
        private List<string> loadedCardBundles = new List<string>();

        /// <summary>
        /// The bundle module
        /// </summary>
        private BundleModule bundleModule;

        /// <summary>
        /// 배경 이미지 변경주기 TimeTracker.
        /// </summary>
        private TimeTracker BGTimeTracker = default;

        /// <summary>
        /// 초상화 이미지 변경주기 TimeTracker.
        /// </summary>
        private TimeTracker portraitTimeTracker = default;

        /// <summary>
        /// The next cycle bundles
        /// </summary>
        private PortraitBundle[] nextCycleBundles;

        /// <summary>
        /// The is presentation triggered
        /// </summary>
        private bool isPresentationTriggered;

        /// <summary>
        /// The is waiting for cycle
        /// </summary>
        private bool isWaitingForCycle;

        /// <summary>
        /// The current portrait index
        /// </summary>
        private int currentPortraitIndex;

        /// <summary>
        /// Awakes this instance.
        /// </summary>
        private void Awake()
        {
            // Without a BundleModule the layer destroys itself before registering, so it never
            // receives bundle or loading messages.
            bundleModule = GameSystem.FindModule<BundleModule>();

            if (bundleModule == null)
            {
                Debug.LogWarning("BundleModule을 찾을 수 없습니다. FirstAwake가 있는지 확인해주세요");
                UnityEngine.Object.Destroy(this);
                return;
            }

            // Registering is what routes messages to the [Handler] OnMessage methods. OnDestroy
            // undoes it.
            GameSystem.RegisterObject(this);

            // At least twice as many loaded card bundles as portrait slots are required before
            // presenting. For example, 12 slots need max(20, 24) = 24 bundles, while 5 slots need
            // 20.
            LeastNumberOfCardImages = Mathf.Max(LeastNumberOfCardImages, PresentationPortraits.Length * 2);
            // There is one preloaded bundle per slot, and the indices match PresentationPortraits.
            nextCycleBundles = new PortraitBundle[PresentationPortraits.Length];
        }

        /// <summary>
        /// Called when [destroy].
        /// </summary>
        private void OnDestroy()
        {
            GameSystem.UnregisterObject(this);
        }

        /// <summary>
        /// Updates the content of the scene by the amount of time
        /// that has passed since the last frame.
        /// </summary>
        private void Update()
        {
            // Slots are replaced one by one, once per SwapWaveInterval, in index order. After the
            // last slot the layer waits one CycleInterval, then preloads the next set. With
            // defaults and 6 slots, swaps happen at 0.1s to 0.6s and the next set begins about
            // 1.7s after the start.
            if (isPresentationTriggered)
            {
                #region 초상화 군집 현시
                if (portraitTimeTracker.IsPeriodOver)
                {
                    // 현재 기다리는 상태라면
                    if (isWaitingForCycle)
                    {
                        // 기다림 상태를 끔
                        isWaitingForCycle = false;

                        // 초상화 군집 간의 변경 주기를 벗어났기 때문에 초기화합니다.
                        portraitTimeTracker.Reset(SwapWaveInterval);

                        // 다음 군집에 투입될 초상화들을 미리 등록합니다.
                        PreloadNextCycleBundles();
                    }

                    // 기다림 상태가 아니면 초상화 변경을 진행합니다.
                    else
                    {
                        // 미리 등록해둔 초상화를 현재의 index로 배치합니다 (Set)
                        SetPortraitAt(currentPortraitIndex, nextCycleBundles[currentPortraitIndex]);

                        // 현재 index를 한 칸 앞으로 옮깁니다.
                        currentPortraitIndex++;

                        // 현재 index가 부여된 초상화 갯수를 넘어서면
                        if (currentPortraitIndex >= PresentationPortraits.Length)
                        {
                            // index를 다시 0으로 만들고
                            currentPortraitIndex = 0;

                            // 기다림 상태를 킵니다.
                            isWaitingForCycle = true;

                            // 초상화 군집 간의 변경 주기를 벗어났기 때문에 초기화합니다.
                            portraitTimeTracker.Reset(CycleInterval);
                        }
                    }
                }
                #endregion

                #region 배경 이미지 변경
                // The background runs on its own SwapBGInterval period, independent of the
                // portrait cycle.
                if (BGTimeTracker.IsPeriodOver == true)
                {
                    SetRandomBackground();
                }
                #endregion
            }
        }

        #region PUBLIC 메서드
        /// <summary>
        /// 특정 index의 초상화를 설정합니다.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="bundle">The bundle.</param>
        public void SetPortraitAt(int index, PortraitBundle bundle)
        {
            if (PresentationPortraits.Length == 0 || bundle == null)
            {
                return;
            }

            // An out-of-range index lands on the first or last slot instead of throwing.
            index = Mathf.Clamp(index, 0, PresentationPortraits.Length - 1);

            if (bundleModule != null)
            {
                var target = PresentationPortraits[index];
                // The name is set before the fade starts, so duplicate checks see the new portrait
                // immediately.
                target.BundleName = bundle.BundleName;
                target.SwapPortraitWithViewDataCrossFade(bundle.ImageAsset, FadeDuration, bundle.ViewData, UseFacePosition);
            }
        }

        /// <summary>
        /// 배경을 설정합니다.
        /// </summary>
        /// <param name="bundleName">The bundle name.</param>
        /// <param name="backgroundImage">The background image.</param>
        public void SetBackground(string bundleName, Sprite backgroundImage)
        {
            if (!string.IsNullOrEmpty(bundleName) && backgroundImage != null)
            {
                Background.BundleName = bundleName;
                Background.SwapPortraitCrossFade(backgroundImage, FadeDuration);
            }
        }

        /// <summary>
        /// 배경을 platform path에서 설정합니다.
        /// </summary>
        /// <param name="bundleName">The bundle name.</param>
        public void SetBackground(string bundleName)
        {
            if (bundleModule != null)
            {
                bundleModule.TrySettleBundleIfNotExists(bundleName);
                // The background sprite is always the asset named "bg" inside the card bundle.
                Sprite backgroundImage = bundleModule.LoadAsset<Sprite>(bundleName, "bg");

                if (backgroundImage != null)
                {
                    SetBackground(bundleName, backgroundImage);
                }
            }
        }
        #endregion

        /// <summary>
        /// Characters the name to bundle name.
        /// </summary>
        /// <param name="characterName">Name of the character.</param>
        /// <returns>The bundle name</returns>
        private string CharacterNameToBundleName(string characterName)
        {
            return AssetBundleManager.BundleNameOfCardData(characterName);
        }

        /// <summary>
        /// Determines whether [is portrait already showing] [the specified bundle name].
        /// </summary>
        /// <param name="bundleName">The bundle name.</param>
        /// <returns>
        ///   <c>true</c> if [is portrait already showing] [the specified bundle name]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsPortraitAlreadyShowing(string bundleName)
        {
            return Array.Exists(PresentationPortraits, portrait => portrait.BundleName == bundleName);
        }

        /// <summary>
        /// Determines whether [is background already showing] [the specified bundle name].
        /// </summary>
        /// <param name="bundleName">The bundle name.</param>
        /// <returns>
        ///   <c>true</c> if [is background already showing] [the specified bundle name]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsBackgroundAlreadyShowing(string bundleName)
        {
            return Background.BundleName == bundleName;
        }

        /// <summary>
        /// 캐릭터 블랙리스트 확인해서
        /// </summary>
        /// <param name="bundleName">The bundle name.</param>
        /// <returns>
        ///   <c>true</c> if [is in black list] [the specified bundle name]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsInBlackList(string bundleName)
        {
            // Blacklist entries are lowercased before comparison, but the bundle name is only
            // stripped of "carddata/". A match therefore needs that stripped name to already be
            // lowercase.
            return Array.Exists(BlackList, s => s.ToLower() == bundleName.RemovePrefix("carddata/"));
        }

        /// <summary>
        /// 무작위로 로드된 캐릭터 번들 이름을 산출합니다.
        /// </summary>
        /// <returns></returns>
        private string GetRandomLoadedBundleName()
        {
            return loadedCardBundles[RandomEx.Random.Next(loadedCardBundles.Count)];
        }

        /// <summary>
        /// 번들을 불러옵니다.
        /// </summary>
        /// <param name="bundleName">Name of the bundle.</param>
        /// <returns>The specified PortraitBundle</returns>
        private PortraitBundle LoadBundle(string bundleName)
        {
            // This returns null unless the bundle settles, both the "character" sprite and the
            // "viewData" text exist, and the JSON deserializes to a non-null container.
            if (bundleModule.TrySettleBundleIfNotExists(bundleName))
            {
                var newImageAsset = bundleModule.LoadAsset<Sprite>(bundleName, "character");
                var textAsset = bundleModule.LoadAsset<TextAsset>(bundleName, "viewData");
                if (newImageAsset != null && textAsset != null)
                {
                    var viewDataContainer = JsonConvert.DeserializeObject<CardViewDataContainer>(textAsset.text);
                    if (viewDataContainer != null)
                    {
                        return new PortraitBundle()
                        {
                            BundleName = bundleName,
                            ImageAsset = newImageAsset,
                            ViewData = viewDataContainer
                        };
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 다음 군집에 들어갈 초상화들을 등록합니다.
        /// </summary>
        private void PreloadNextCycleBundles()
        {
            // A fresh array is filled slot by slot. Candidates exclude bundles shown anywhere now
            // and bundles already picked for earlier slots, so lower indices choose first.
            var newNextCycleBundles = new PortraitBundle[nextCycleBundles.Length];
            for (int i = 0; i < nextCycleBundles.Length; i++)
            {
                List<string> candidates;
                // Whitelisted names may not be loaded yet. LoadBundle settles them on demand.
                if (PresentationPortraits[i].UseWhiteList)
                {
                    candidates =
                        PresentationPortraits[i].WhiteList
                            .Select(n => CharacterNameToBundleName(n))
                            .Where(n =>
                                !IsPortraitAlreadyShowing(n) &&
                                !Array.Exists(newNextCycleBundles, bundle => (bundle != null) && (bundle.BundleName == n)))
                            .ToList();
                }
                else
                {
                    candidates =
                        loadedCardBundles
                            .Where(n =>
                                !IsPortraitAlreadyShowing(n) &&
                                !Array.Exists(newNextCycleBundles, bundle => (bundle != null) && (bundle.BundleName == n)))
                            .ToList();
                }

                // With no candidates the slot stays null and keeps its current portrait.
                if (candidates.Count == 0)
                {
                    continue;
                }

                // Up to 100 random draws are made, and the same candidate can be drawn repeatedly.
                // If every draw fails to load, the slot stays null.
                for (int ii = 0; ii < 100; ii++)
                {
                    string currentBundleName = candidates[RandomEx.Random.Next(candidates.Count)];

                    PortraitBundle resultPortraitBundle = LoadBundle(currentBundleName);
                    if (resultPortraitBundle != null)
                    {
                        newNextCycleBundles[i] = resultPortraitBundle;
                        break;
                    }
                }
            }

            nextCycleBundles = newNextCycleBundles.ToArray();
        }

        /// <summary>
        /// 무작위의 카드를 불러올 배경으로 설정합니다.
        /// </summary>
        private void SetRandomBackground()
        {
            if (bundleModule != null)
            {
                Sprite backgroundImage = null;
                List<string> candidates;
                if (Background.UseWhiteList)
                {
                    candidates =
                        Background.WhiteList
                            .Select(n => CharacterNameToBundleName(n))
                            .Where(n => !IsBackgroundAlreadyShowing(n))
                            .ToList();
                }
                else
                {
                    candidates =
                        loadedCardBundles
                            .Where(n => !IsBackgroundAlreadyShowing(n))
                            .ToList();
                }

                // When nothing differs from the current background, the background is left
                // unchanged.
                if (candidates.Count == 0)
                {
                    return;
                }

                // Up to 100 random draws are made. If none yields a "bg" sprite, the background is
                // not changed.
                for (int ii = 0; ii < 100; ii++)
                {
                    string bundleName = candidates[RandomEx.Random.Next(candidates.Count)];

                    bundleModule.TrySettleBundleIfNotExists(bundleName);
                    backgroundImage = bundleModule.LoadAsset<Sprite>(bundleName, "bg");

                    if (backgroundImage != null)
                    {
                        SetBackground(bundleName, backgroundImage);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 번들 로딩이 끝나면 초상화군집 현시를 시작합니다.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        [Handler]
        private void OnMessage(AssetBundleManager.BundleAvailableMessage msg)
        {
            // cardBundle만 다운로드 받는다면
            if (msg.BundleName.StartsWith("carddata") &&
                loadedCardBundles.Exists(s => s == msg.BundleName) == false &&
                IsInBlackList(msg.BundleName) == false)
            {
                // 로드 했다고 리스트에 넣고
                loadedCardBundles.Add(msg.BundleName);

                // 아직 시작 안했고, 로딩된 카드 이미지 갯수가 CardImage 갯수의 두배를 넘었다면 
                if (!isPresentationTriggered && loadedCardBundles.Count >= LeastNumberOfCardImages)
                {
                    isPresentationTriggered = true;

                    // 군집 시작할 때 비로소 TimeTracker는 시작되어야함
                    portraitTimeTracker.Reset(SwapWaveInterval);
                    BGTimeTracker.Reset(SwapBGInterval);

                    PreloadNextCycleBundles();
                    SetRandomBackground();
                }
            }
        }

        /// <summary>
        /// 로딩이 끝나면 초상화군집 현시를 중단합니다.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        [Handler]
        private void OnMessage(StartSceneLoadingPresentationLayer.LoadingCompletedMessage msg)
        {
            // This only stops Update from driving swaps, and fades already running finish. Loaded
            // bundles are kept, so a later card bundle message re-triggers the presentation
            // because the threshold is already met.
            isPresentationTriggered = false;
        }

        /// <summary>
        /// The Loading Completed Message.
        /// </summary>
        public class LoadingCompletedMessage : MessageBase
        {
        }

        /// <summary>
        /// The PortraitBundle
        /// </summary>
        public class PortraitBundle
        {
            /// <summary>
            /// The bundle name
            /// </summary>
            public string BundleName;

            /// <summary>
            /// The image asset
            /// </summary>
            public Sprite ImageAsset;

            /// <summary>
            /// The view data
            /// </summary>
            public CardViewDataContainer ViewData;
        }
    }
}
