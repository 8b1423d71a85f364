/*
 * Drives the start scene from launch to the first playable screen as one long coroutine,
 * LoadingSteps, started when the module is registered. It loads the sound and debug scenes, runs
 * the Toy login, downloads the server list and picks a target server, optionally takes a
 * waiting-line ticket, connects RPC, checks the binary version, logs in, prepares asset bundles,
 * and then loads the main UI. The targetServer field is filled by LoadConnectionInfo and read by
 * almost every later step, so those steps must run after it. The abortLoading flag is set by the
 * Toy login and version checks and stops the sequence at two checkpoints. Failures are reported
 * through modal dialogues that dispatch RetryConfirmed and wait for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Melvezo;
using ClientMV;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using ClientMV.UI;
using ClientMV.Localization;
using ClientMV.Unlock;
using ClientMV.AssetBundle;
using ClientMV.Presentation;
using SELRINOR.Network;
using DrasaBex;
using Newtonsoft.Json;
using Chore = Melvezo.Chore;
using TapjoyUnity;

namespace ClientMV
{
    using static ClientMV.Data.DB;

    /// <summary>
    /// Registered as a Module; each loading step is a coroutine that waits on replies or messages
    /// from other modules through WaitFor.
    /// </summary>
    internal class StartSceneModule : Module
    {
        /// <summary>
        /// Supplied by the Injection attribute and used to load the SoundScene and DebugInfo scenes
        /// before any asset bundle is ready.
        /// </summary>
        [Injection] private MVSceneLoadModule sceneLoadModule;

        /// <summary>
        /// JSON shape of the downloaded server list, with one server array per mobile platform;
        /// Newtonsoft.Json fills it by matching field names.
        /// </summary>
        public class ServerListData
        {
            public List<ServerData> Ios;
            public List<ServerData> Android;
        }

        /// <summary>
        /// One server entry from the list. GameServer, AssetServer, ComicsServer,
        /// LocalizationDLCServer, TitleImageUrl and WaitingLineServerAddress feed the later loading
        /// steps.
        /// </summary>
        public class ServerData
        {
            public string GameServer;
            public bool Open;
            /// <summary>
            /// The closed-period fields are raw timestamps, read as UTC and converted to local time
            /// only for the maintenance popup.
            /// </summary>
            public int ClosedStartTime;
            public int ClosedEndTime;
            public string ServerName;
            public string AssetServer;
            public string ComicsServer;
            public string TitleImageUrl;
            public string LocalizationDLCServer;
            /// <summary>
            /// The NoUse flags are negated when applied, so false (the JSON default when the key is
            /// absent) turns the plug-in downloader and progressive download on.
            /// </summary>
            public bool NoUsePlugInDownloader;
            public bool NoUseProgressiveDownload;
            /// <summary>
            /// A space-separated list of waiting-line hosts, optionally ending with a delay in
            /// seconds; parsed in TryEntryTicket_Request.
            /// </summary>
            public string WaitingLineServerAddress;
        }

        /// <summary>
        /// Private signal dispatched by the confirm button of the retry and error dialogues; the
        /// loading coroutines wait for it before going on.
        /// </summary>
        private class RetryConfirmed : MessageBase
        {
        }

        public class UserTokenInvalid : MessageBase
        {
        }

        public static string URL_APPBOX = "https://appbox.example";
        public static string URL_APPLE_STORE = "itms-apps://itunes.apple.com/app/id<APP_STORE_ID>";
        public static string URL_GOOGLE_STORE = "https://play.google.com/store/apps/details?id=<APP_PACKAGE_ID>";

        /// <summary>
        /// Label whose parent panel is hidden at start and shown by SetConnectionInfoText only on
        /// non-Release builds with debug connection info enabled.
        /// </summary>
        private Text infoText;
        /// <summary>
        /// Set by CheckToyLogin or CheckApplicationVersion; LoadingSteps checks it after each of
        /// them and ends without logging in.
        /// </summary>
        private bool abortLoading;
        private string serverListAddress;
        /// <summary>
        /// The server chosen in LoadConnectionInfo; it stays null until a server is picked, and
        /// that loop does not exit while it is null.
        /// </summary>
        private ServerData targetServer;

        /// <summary>
        /// Setup order matters: the splash texture is freed and the info label hidden before the
        /// loading coroutine starts, and ResolutionModule and Tapjoy are set up synchronously
        /// first.
        /// </summary>
        public override void OnRegistered()
        {
            KillSplash();
            infoText = GameObject.Find("InfoText").GetComponent<Text>().CheckDefaultFont();
            infoText.text = string.Empty;
            infoText.transform.parent.SetActive(false);

            SetScreenNotToSleep();

            GameSystem.RegisterModule(new ResolutionModule());

            InitTapjoy();

            // 첫 단계는 Submit()으로 시작하지 않습니다
            Chore.Execute(LoadingSteps);
        }

        /// <summary>
        /// Swaps the static title background for the gyroscope-driven one on devices with gyroscope
        /// support, using DOTween fades over GyroscopeAffected.TransitionSeconds.
        /// </summary>
        private IEnumerator InitGyroBackground()
        {
            if (!GyroscopeManager.Supported)
            {
                yield break;
            }

            GameObject gyroBg = GameObjectEx.Find("Root/StartBackground");
            Camera gyroCam = GameObjectEx.Find<Camera>("Root/StartBackground/StartBGCamera Target/StartBGCamera");
            Image baseBg1 = GameObjectEx.Find<Image>("Root/StartSceneCanvas/Contents/Background");
            Image baseBg2 = GameObjectEx.Find<Image>("Root/StartSceneCanvas/Contents/Background/Image");

            // If any of the four scene objects is missing, nothing is changed, but the coroutine
            // still waits one update.
            if (gyroBg != null && gyroCam != null && baseBg1 != null && baseBg2 != null)
            {
                // 서버로부터 웹 이미지를 받는 경우 gyroBg 대신 baseBg1, baseBg2가 켜진 상태로 유지
                if (baseBg2.sprite != null && baseBg2.sprite.name.StartsWith("<web>"))
                {
                    yield break;
                }

                gyroBg.SetActive(true);
                // The fades end by disabling the images rather than deactivating the parent, so
                // TurnOffGyroBackground can re-enable and fade them back in.
                baseBg1.DOFade(0, GyroscopeAffected.TransitionSeconds).OnComplete(() => baseBg1.enabled = false);
                baseBg2.DOFade(0, GyroscopeAffected.TransitionSeconds).OnComplete(() => baseBg2.SetActive(false));

                // 화면 비율이 기준 비율보다 좁으면 FOV를 새로 계산
                float gameViewAspect = IxmeZa.ScreenEx.GetMainGameViewAspect();
                // Scaling FOV by the ratio keeps the horizontal view on narrow screens; for
                // example, with a reference aspect of 1.6, a 1.2 view and a 60 FOV, the FOV
                // becomes 60 × 1.6 / 1.2 = 80.
                if (gameViewAspect < IxmeZa.ScreenEx.DEFAULT_SCREEN_ASPECT)
                {
                    gyroCam.fieldOfView *= IxmeZa.ScreenEx.DEFAULT_SCREEN_ASPECT / gameViewAspect;
                }
            }

            yield return WaitFor.Update();
        }

        /// <summary>
        /// Reverses InitGyroBackground: it re-enables the base images and fades them to opaque, and
        /// the coroutine lasts the full transition time so callers resume after the fade.
        /// </summary>
        private IEnumerator TurnOffGyroBackground()
        {
            if (!GyroscopeManager.Supported)
            {
                yield break;
            }

            GameObject gyroBg = GameObjectEx.Find("Root/StartBackground");
            Image baseBg1 = GameObjectEx.Find<Image>("Root/StartSceneCanvas/Contents/Background");
            Image baseBg2 = GameObjectEx.Find<Image>("Root/StartSceneCanvas/Contents/Background/Image");

            if (gyroBg != null && baseBg1 != null && baseBg2 != null)
            {
                // 서버로부터 웹 이미지를 받는 경우 gyroBg 대신 baseBg1, baseBg2가 켜진 상태로 유지
                if (baseBg2.sprite != null && baseBg2.sprite.name.StartsWith("<web>"))
                {
                    yield break;
                }

                baseBg1.enabled = true;
                baseBg2.SetActive(true);
                baseBg1.DOFade(1, GyroscopeAffected.TransitionSeconds);
                // The gyro background is set active when the fade ends, not deactivated.
                baseBg2.DOFade(1, GyroscopeAffected.TransitionSeconds).OnComplete(() => gyroBg.SetActive(true));
            }

            yield return WaitFor.Seconds(GyroscopeAffected.TransitionSeconds);
        }

        /// <summary>
        /// Frees the engine's splash-cube texture if it is still loaded. Its hideFlags are cleared
        /// first so that Resources.UnloadAsset will accept it, and the loop stops at the first
        /// match.
        /// </summary>
        private void KillSplash()
        {
            Texture2D[] loadedTextures = Resources.FindObjectsOfTypeAll<Texture2D>();
            foreach (Texture2D texture in loadedTextures)
            {
                if (texture.name.Equals("UnitySplash-cube", StringComparison.Ordinal))
                {
                    texture.hideFlags = HideFlags.None;
                    Resources.UnloadAsset(texture);
                    break;
                }
            }
        }

        private void SetScreenNotToSleep()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        /// <summary>
        /// Instantiates the TapjoyUnity prefab from Resources and renames it, because the clone
        /// would otherwise carry a "(Clone)" suffix. Connect is called only when Tapjoy reports
        /// that it is not yet connected.
        /// </summary>
        private void InitTapjoy()
        {
            // Tapjoy Gameobject 생성
            GameObject tapjoyGameObject = Resources.Load<GameObject>("Prefabs/TapjoyUnity");
            GameObject tapjoy = UnityEngine.Object.Instantiate(tapjoyGameObject);
            tapjoy.transform.name = "TapjoyUnity";

            if (TapjoyUnity.Tapjoy.IsConnected == false)
            {
                TapjoyUnity.Tapjoy.Connect();
            }
        }

        /// <summary>
        /// The step order carries dependencies. The server list must set targetServer before the
        /// waiting line, RPC and bundle steps, which read it. RPC must be connected before the
        /// version check and login requests. Bundles must be ready before MainUI loads.
        /// </summary>
        private IEnumerator LoadingSteps()
        {
            yield return LoadSubScenes();

            // 토이 로긴
            yield return ToyLogin();

            // 접속 정보 로딩
            yield return LoadConnectionInfo();

            // ToyLogin only starts the Toy login; this step waits for its result and may set
            // abortLoading.
            yield return CheckToyLogin();

            if (abortLoading)
            {
                yield break;
            }

            // 대기열 시스템에 입장
            yield return TryEntryTicket_Request();

            // RPC 서버 접속
            // 서버에 요청을 보낼 수 있도록 RPC 프로토콜을 준비합니다.
            yield return ConnectRPC();

            // 어플리케이션 버전에 따라 업데이트를 권고할 수 있도록 바이너리 버전을 체크합니다.
            yield return CheckApplicationVersion();

            if (abortLoading)
            {
                yield break;
            }

            yield return TrySubmitEntryTicket();

            // 서버와 로그인 통신을 시작합니다
            WaitForReturn<LoginModule.LoginRequest> loginReq = WaitFor.Return(TryLogin_request());
            yield return loginReq;

            // Started after login so the gyro background can take over while asset bundles
            // download.
            yield return InitGyroBackground();

            // 로그인 후 받는 어셋 번들 서버의 주소에 따라 에셋 번들을 다운로드 받습니다
            yield return PrepareAssetBundles(loginReq.Value.IsTutorialEnd);

            yield return LoadSubScenesAfterAssetBundleReady();

            // The title image download runs as its own Chore and is not awaited, so the next step
            // continues immediately.
            Chore.Execute(TitleWebImageHelper.DownloadTitleImage(targetServer.TitleImageUrl));

            // SubScene을 로드하고 로그인 결과에 따라 다음 장면을 표시합니다
            yield return TryLogin_other(loginReq.Value);

            // 인포텍스트 안 보이게처리
            infoText.transform.parent.SetActive(false);
        }

        /// <summary>
        /// Loads the two scenes that ship with the app and registers their controllers. SoundScene
        /// is loaded and waited on first so the sound modules exist before the start voice plays.
        /// </summary>
        private IEnumerator LoadSubScenes()
        {
            // 사운드 중에서 가장 먼저 로딩하여 실행해주어야 하는 사운드들이 있습니다.
            // SoundScene이 가장 먼저 로딩되도록 합니다.
            sceneLoadModule.Load("SoundScene");
            yield return WaitFor.Message<MVSceneLoadModule.LoadCompleted>("SoundScene");

            // 사운드 모듈들을 추가합니다
            GameSystem.RegisterModule(new SoundSceneController());
            GameSystem.RegisterModule(new SoundModule());
            // Must follow the SoundModule registration, because PlayBattleLineVoice returns
            // quietly when it cannot find that module.
            PlayBattleLineVoice();


            GameSystem.RegisterModule(new VibrationModule());
            GameSystem.RegisterModule(new SceneTransition());

            sceneLoadModule.Load("DebugInfo");
            yield return WaitFor.Message<MVSceneLoadModule.LoadCompleted>("DebugInfo");

            // DebugInfoCanvasController is needed later by SetConnectionInfoText, which calls it
            // without a null check.
            GameSystem.RegisterModule(new DebugInfoCanvasController());

            GameSystem.RegisterModule(new LogCanvasController());
        }

        /// <summary>
        /// Downloads and parses the server list, chooses targetServer, and loops until an open
        /// server is chosen. Each failure opens a red retry dialogue with a numbered error suffix
        /// (101 request failed, 102 JSON error, 103 other parse error, 104 no server chosen) or a
        /// maintenance message, then waits for RetryConfirmed before requesting again.
        /// </summary>
        private IEnumerator LoadConnectionInfo()
        {
            // The configured address is a format string whose {0} is replaced with the app
            // version; a missing config value gives an empty format and so an empty address.
            serverListAddress = string.Format(GameSystem.Config.Get("ServerListAddress") ?? string.Empty, Application.version);

            while (true)
            {
                // WriteCache is false so each attempt, including retries, reads a fresh list
                // rather than storing this response in the cache.
                HttpModule.LoadRequest req = new HttpModule.LoadRequest { WebPath = serverListAddress, WriteCache = false };
                string popupMessage = string.Empty;

                yield return WaitFor.Reply(req);

                if (req.Success == false)
                {
                    popupMessage = LocalizationDataRepository.TranslateText("Text/StartScene/ServerData/Error") + " - 101";
                }
                else
                {
                    ServerListData serverListData = null;

                    try
                    {
                        string resultData = req.UTF8StringData;
                        serverListData = JsonConvert.DeserializeObject<ServerListData>(resultData);
                    }
                    catch (JsonException e)
                    {
                        Debug.LogError("Connection Data Json Deserialize Fail. - " + e);
                        popupMessage = LocalizationDataRepository.TranslateText("Text/StartScene/ServerData/Error") + " - 102";
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Unexpected Error Occured. - " + e);
                        popupMessage = LocalizationDataRepository.TranslateText("Text/StartScene/ServerData/Error") + " - 103";
                    }

                    if (serverListData != null)
                    {
                        List<ServerData> serversByPlatform;

                        if (UnityPlatform.IsForAndroid)
                        {
                            serversByPlatform = serverListData.Android;
                        }
                        else if (UnityPlatform.IsForIOS)
                        {
                            serversByPlatform = serverListData.Ios;
                        }
                        else
                        {
                            Debug.LogWarning("서버 리스트 - 현재 유니티 타겟이 Android 또는 iOS가 아니므로 Android 대상 서버로 접속합니다.");
                            Debug.LogWarning("만약 AssetBundleSimulator를 사용하지 않는다면, 유니티 타겟을 반드시 바꿔주셔야 합니다(Android or iOS).");
                            serversByPlatform = serverListData.Android;
                        }

                        // 리스트 길이가 1이면 유저에게 서버를 선택하도록 하지 않고 바로 접속
                        if (serversByPlatform.Count == 1)
                        {
                            targetServer = serversByPlatform[0];
                        }
                        else if (serversByPlatform.Exists(item => item.Open == true))
                        {
                            serversByPlatform.RemoveAll(item => item.Open == false);
                            yield return TryShowServerEndPointList(serversByPlatform);
                        }

                        if (targetServer == null)
                        {
                            popupMessage = LocalizationDataRepository.TranslateText("Text/StartScene/ServerData/Error") + " - 104";
                        }
                        else if (targetServer.Open == false)
                        {
                            // The closed period is converted from UTC to the device's local zone
                            // before being put into the localized maintenance text as arguments 0
                            // and 1.
                            TimeZone timezone = TimeZone.CurrentTimeZone;
                            DateTime closeStartTime = timezone.ToLocalTime(Timestamp.FromRawValue(targetServer.ClosedStartTime).ToDateTime(Timezone.UTC));
                            DateTime closeEndTime = timezone.ToLocalTime(Timestamp.FromRawValue(targetServer.ClosedEndTime).ToDateTime(Timezone.UTC));

                            popupMessage = string.Format(LocalizationDataRepository.TranslateText("Text/StartScene/ServerData/Maintenance"),
                                                                                            closeStartTime,
                                                                                            closeEndTime);
                        }
                        else
                        {
                            yield break; // 접속이 확인되었으면 데이터 로딩 완료
                        }
                    }
                }

                ModalModule.OpenDialogueMessage openDialogueMessage = new ModalModule.OpenDialogueMessage()
                {
                    Description = popupMessage,
                    ConfirmText = LocalizationDataRepository.TranslateText("Text/StartScene/ServerData/Retry"),
                    OnConfirmAction = () => new RetryConfirmed().Dispatch(),
                    Color = FrameColor.Red
                };

                openDialogueMessage.Dispatch();
                yield return WaitFor.Message<RetryConfirmed>();
            }
        }

        /// <summary>
        /// Applies the chosen server's download settings, starts AssetBundleModule initialization
        /// as a separate Chore, and waits until that module dispatches StartPlayMessage. Funnel and
        /// tracking events mark the start and end of the download.
        /// </summary>
        private IEnumerator PrepareAssetBundles(bool isTutorialEnd)
        {
            GameSystem.FindModule<NativeConnectorModule>().UsePlugInDownloader = !targetServer.NoUsePlugInDownloader;
            new ReportFunnelMessage { FunnelInfo = "02_DownLoad_Start" }.Dispatch();
            new Melvezo.ToyModule.ZENMETIXTrackingEvent { eventName = "Asset download start" }.Dispatch();

            ComicsWebImageHelper.SetServer(targetServer.ComicsServer, LocalizationDataRepository.TargetLanguage);
            ClientMV.Localization.LocalizationDataRepository.SetDlcServerUrl(targetServer.LocalizationDLCServer);

            // 설정 모듈에 PatchServer 설정이 있다면 그 주소를 사용하도록 합니다
            string assetHost = !string.IsNullOrEmpty(GameSystem.Config.Get("OverrideAssetBundleServer"))
                              ? GameSystem.Config.Get("OverrideAssetBundleServer")
                              : targetServer.AssetServer;

            AssetBundleModule assetBundleModule = GameSystem.FindModule<AssetBundleModule>();
            Chore.Execute(assetBundleModule.Initialize(assetHost, isTutorialEnd, !targetServer.NoUseProgressiveDownload));
            yield return WaitFor.Message<AssetBundleModule.StartPlayMessage>();

            new ReportFunnelMessage { FunnelInfo = "03_DownLoad_Complete" }.Dispatch();
            new Melvezo.ToyModule.CreateTapjoyPlacement { placementID = "AppLaunch1" }.Dispatch();
            new global::Melvezo.ToyModule.ZENMETIXTrackingEvent { eventName = "Asset download complete" }.Dispatch();
        }

        /// <summary>
        /// Runs after bundles are ready because MainUI is loaded through AssetBundleManager. It
        /// then registers the main UI modules and cleans up empty scenes.
        /// </summary>
        private IEnumerator LoadSubScenesAfterAssetBundleReady()
        {
            new ReportFunnelMessage { FunnelInfo = "LoadSubScenes_Start" }.Dispatch();

            GameSystem.RegisterModule(new UserLevelDataModule());

            AssetBundleManager.LoadScene("MainUI");
            yield return WaitFor.Message<MVSceneLoadModule.LoadCompleted>("MainUI");

            GameSystem.RegisterModule(new MainUIModule());
            GameSystem.RegisterModule(new AttendanceCheckModule());
            // TutorialModule may already be registered, so it is added only when FindModule
            // returns null, to avoid a second instance.
            TutorialModule tutorialModule = GameSystem.FindModule<TutorialModule>();
            if (tutorialModule == null)
            {
                GameSystem.RegisterModule(new TutorialModule());
            }

            if (UnlockController.IsAvailableUnlcok())
            {
                GameSystem.RegisterModule(new UnlockController());
            }

            GameSystem.RegisterModule(new UIHistoryModule());

            // Waits one frame before removing empty scenes, after the module registrations above.
            yield return null;

            SceneManagerEx.RemoveEmptyScenes();

            new ReportFunnelMessage { FunnelInfo = "LoadSubScenes_End" }.Dispatch();
        }

        /// <summary>
        /// Shows the server picker for the open servers and sets targetServer from the user's
        /// choice. A list with one entry is taken directly, and an empty list leaves targetServer
        /// unchanged.
        /// </summary>
        private IEnumerator TryShowServerEndPointList(List<ServerData> targetServerList)
        {
            if (targetServerList.IsEmpty() == false)
            {
                if (targetServerList.Count == 1)
                {
                    targetServer = targetServerList[0];
                }
                else
                {
                    string previouSelectedServerName = PlayerPrefs.GetString("PreviouSelectedServerName", string.Empty);
                    bool isContainName = false;

                    List<ModalModule.OpenServerListPopupMessage.ServerData> serverList = new List<ModalModule.OpenServerListPopupMessage.ServerData>();

                    for (int i = 0; i < targetServerList.Count; i++)
                    {
                        // Entries without a game server address are skipped, but Id keeps the
                        // original index i, so the popup's reply still maps back into
                        // targetServerList.
                        if (targetServerList[i].GameServer.IsNullOrEmpty())
                        {
                            continue;
                        }

                        string serverName = targetServerList[i].ServerName;

                        if (serverName.IsNullOrEmpty())
                        {
                            // Unnamed servers get a 1-based name such as "Server3" for index 2.
                            // The name is also written back into the entry so it is what gets
                            // saved as the previous selection.
                            serverName = "Server" + (i + 1);
                            targetServerList[i].ServerName = serverName;
                        }

                        serverList.Add(new ModalModule.OpenServerListPopupMessage.ServerData
                        {
                            ServerName = serverName,
                            GameServer = targetServerList[i].GameServer,
                            Id = i
                        });

                        // The saved previous choice is preselected only if a listed server still
                        // has that name; otherwise the selection is cleared below.
                        isContainName |= previouSelectedServerName == serverName;
                    }

                    if (isContainName == false)
                        previouSelectedServerName = string.Empty;

                    new ModalModule.OpenServerListPopupMessage { SelectedServerName = previouSelectedServerName, ServerList = serverList }.Dispatch();

                    ChoreSignalMessage<ResumeStartSceneLoadingAfterSelectServer> signalMessage = WaitFor.Message<ResumeStartSceneLoadingAfterSelectServer>();

                    yield return signalMessage;

                    // An Id of -1 or one past the list leaves targetServer as it was. If it was
                    // still null, the caller reports error 104 and retries.
                    if (signalMessage.Message.Id != -1 && signalMessage.Message.Id < targetServerList.Count)
                    {
                        targetServer = targetServerList[signalMessage.Message.Id];
                        PlayerPrefs.SetString("PreviouSelectedServerName", targetServer.ServerName);
                    }

                    yield return WaitFor.Update();
                }
            }
            else
            {
                yield break;
            }
        }

        /// <summary>
        /// Asks the server whether this binary version is accepted. On rejection it shows an update
        /// dialogue and sets abortLoading, so LoadingSteps stops before login.
        /// </summary>
        private IEnumerator CheckApplicationVersion()
        {
            LoginModule.BinaryVersionCheckRequest versionReq = new LoginModule.BinaryVersionCheckRequest();
            yield return WaitFor.Reply(versionReq);

            if (versionReq.Success == false)
            {
                ModalModule.OpenDialogueMessage openDialogueMessage = new ModalModule.OpenDialogueMessage
                {
                    Description = LocalizationDataRepository.TranslateText("Text/Popup/VersionCheck/Description"),
                    ConfirmText = LocalizationDataRepository.TranslateText("Text/Popup/VersionCheck/Update"),
                    OnConfirmAction = () => Application.OpenURL(StartSceneModule.URL_GOOGLE_STORE)
                };
                // Adding a re-dispatch to the confirm action means that tapping Update opens the
                // store page and then shows the same dialogue again, so it never closes.
                openDialogueMessage.OnConfirmAction += () => openDialogueMessage.Dispatch();
                openDialogueMessage.Dispatch();

                abortLoading = true;
            }
        }

        /// <summary>
        /// Only dispatches StartToy on Android or iOS when the UseToy config check passes, and
        /// returns without waiting; CheckToyLogin later collects the result.
        /// </summary>
        private IEnumerator ToyLogin()
        {
            if (GameSystem.IsConfigOn("UseToy", true))
            {
                if (UnityPlatform.IsAndroid || UnityPlatform.IsIOS)
                {
                    // force is true when IxmeZa.RestartManager already holds a Toy module.
                    bool force = IxmeZa.RestartManager.toyModule == null ? false : true;

                    new Melvezo.ToyModule.StartToy { force = force }.Dispatch();
                }
            }
            else
            {
                yield break;
            }
        }

        /// <summary>
        /// Queries the Toy login state. If it is not yet successful, it waits for LoginFinished,
        /// and a failed login sets abortLoading. Non-mobile platforms and configs where the UseToy
        /// check fails skip the check.
        /// </summary>
        private IEnumerator CheckToyLogin()
        {
            if (GameSystem.IsConfigOn("UseToy", true))
            {
                if (UnityPlatform.IsAndroid || UnityPlatform.IsIOS)
                {
                    Melvezo.ToyModule.RequestLoginState toyloginReq = new Melvezo.ToyModule.RequestLoginState();
                    yield return WaitFor.Reply(toyloginReq);

                    if (!toyloginReq.Success)
                    {
                        ChoreSignalMessage<Melvezo.ToyModule.LoginFinished> toyMsg = WaitFor.Message<Melvezo.ToyModule.LoginFinished>();
                        yield return toyMsg;
                        if (toyMsg.Message.Success == false)
                        {
                            abortLoading = true;
                            yield break;
                        }
                    }
                }
            }
            else
            {
                yield break;
            }
        }

        /// <summary>
        /// Submits the ticket taken earlier by TryEntryTicket_Request, after RPC is connected and
        /// the version has been accepted. The reply is awaited, but its result is not checked here.
        /// </summary>
        private IEnumerator TrySubmitEntryTicket()
        {
            if (GameSystem.IsConfigOn("UseWaitingLine", true))
            {
                LoginModule.SubmitEntryTicketRequest req = new LoginModule.SubmitEntryTicketRequest();
                yield return WaitFor.Reply(req);
            }
        }

        /// <summary>
        /// Sends the login request, waits for its reply, and returns the request object itself so
        /// the caller can read every result field from it.
        /// </summary>
        private IEnumerator<ChoreReturn<LoginModule.LoginRequest>> TryLogin_request()
        {
            LoginModule.LoginRequest loginReq = new LoginModule.LoginRequest();
            yield return ChoreReturn.WaitFor.Reply(loginReq);
            yield return ChoreReturn.Return(loginReq);
        }

        /// <summary>
        /// Acts on the login result. It runs the request's FinishLogin callback, requires a live
        /// RPC connection, and then either routes the user to the new-user flow, a resume-duel
        /// prompt or the main menu, or shows a login error built from FailReason.
        /// </summary>
        private IEnumerator TryLogin_other(LoginModule.LoginRequest loginReq)
        {
            if (loginReq.FinishLogin != null)
            {
                loginReq.FinishLogin();
            }

            RPCModule rpc = GameSystem.FindModule<RPCModule>();

            // 이 시점에서 RPC 서버와 접속이 끊어지지 않은 상태만 로그인에 성공한 것으로 보아 다음으로 진행합니다
            if (rpc.State != DrasaBex.Connection.State.Connected)
            {
                new ConnectionErrorOccur { ErrorCode = ClientMV.Connect.ConnectionError.KickedByServer, Code = 0 }.DelayedDispatch(1f);
                yield break;
            }

            if (loginReq.Success)
            {
                // When the user data's tutorial progress requires it, the local duel snapshot and
                // PlayerPrefs are reset and the new-user module takes over instead of the main
                // menu.
                if (JoinBattleLineModule.TryUpdateTutorialProgressFromUserData() == true)
                {
                    DuelSnapshot.DeleteData();
                    new PlayerPrefsModule.ResetPlayerPrefsMessage().Dispatch();
                    GameSystem.RegisterModule(new JoinBattleLineModule());
                    yield break;
                }

                // A missing UserID is reported to the Toy module as "0".
                long userId = loginReq.UserID == null ? 0 : loginReq.UserID.Value;
                new Melvezo.ToyModule.SetUserInfo
                {
                    userID = userId.ToString(),
                    userName = loginReq.UserName,
                    isTutorialEnd = loginReq.IsTutorialEnd,
                }.Dispatch();


                if (UnityPlatform.IsAndroid || UnityPlatform.IsIOS)
                {
                    new Melvezo.ToyModule.BillingRetoreRequest().Dispatch();
                }

                // The order gives priority to a forced PvP loss notice, then an ongoing server
                // duel, then a valid local duel snapshot, and only otherwise goes straight to the
                // main menu.
                if (loginReq.isForceLose)
                {
                    new ModalModule.OpenDialogueMessage
                    {
                        Description = LocalizationDataRepository.TranslateText("Text/StartScene/PvpForceLose"),
                        ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                        OnConfirmAction = () =>
                        {
                            new global::Melvezo.ToyModule.CreateTapjoyPlacement { placementID = "EnterLobby1" }.Dispatch();
                            new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
                        }
                    }.Dispatch();
                }
                else if (loginReq.isInPVP)
                {
                    ResumeDuel.ShowResumeServerDuelModal();
                }
                else if (DuelSnapshot.CheckLoadDataValid() == true)
                {
                    ResumeDuel.ShowResumeLocalDuelModal();
                }
                else
                {
                    new global::Melvezo.ToyModule.CreateTapjoyPlacement { placementID = "EnterLobby1" }.Dispatch();
                    new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
                }

                yield break;
            }
            else
            {
                Debug.LogWarning("로그인 실패, reason: " + loginReq.FailReason);

                // FailReason is a colon-separated string whose first field is the error code; for
                // example, "BANNED_USER:<end>:..." puts the raw end timestamp in field 1.
                string[] splitFailReason = loginReq.FailReason.Split(':');
                string popupMessage = string.Empty;

                switch (splitFailReason[0])
                {
                    case "NO_SUCH_USER":
                        // 유저 데이터가 없으면 튜토리얼 진행해야 하므로
                        // 로컬에 저장된 튜토리얼 진행도를 초기화합니다. 
                        DuelSnapshot.DeleteData();
                        new PlayerPrefsModule.ResetPlayerPrefsMessage().Dispatch();

                        new ReportFunnelMessage { FunnelInfo = "NO_SUCH_USER" }.Dispatch();

                        // '신규 유저입니다' 화면을 표시합니다
                        GameSystem.RegisterModule(new JoinBattleLineModule());
                        break;
                    case "UNDER_MAINTENANCE":
                        // A maintenance reason needs at least four fields; fields 1 and 2 are raw
                        // UTC start and end timestamps. With fewer fields popupMessage stays empty
                        // and no dialogue is shown.
                        if (splitFailReason.Length >= 4)
                        {
                            TimeZone timezone = TimeZone.CurrentTimeZone;
                            DateTime startTime = timezone.ToLocalTime(Timestamp.FromRawValue(splitFailReason[1].ToLong()).ToDateTime(Timezone.UTC));
                            DateTime endTime = timezone.ToLocalTime(Timestamp.FromRawValue(splitFailReason[2].ToLong()).ToDateTime(Timezone.UTC));

                            popupMessage = string.Format(LocalizationDataRepository.TranslateText("Text/StartScene/ServerData/Maintenance"),
                                                                                            startTime,
                                                                                            endTime);
                        }
                        break;
                    case "BANNED_USER":
                        // The ban text is built by hand with no zero padding, so a minute of 5
                        // prints as "5". The offset suffix uses the +#;-#;0 format, so an offset
                        // of 9 hours gives " (UTC+9)" and 5h30m gives " (UTC+5:30)".
                        if (splitFailReason.Length >= 3)
                        {
                            TimeZone timezone = TimeZone.CurrentTimeZone;
                            DateTime endTime = Timestamp.FromRawValue(splitFailReason[1].ToLong()).ToDateTime(Timezone.UTC);
                            DateTime localizedEndTime = timezone.ToLocalTime(endTime);
                            TimeSpan timeZoneValue = timezone.GetUtcOffset(localizedEndTime);
                            string endTimeText = string.Format("{0}/{1}/{2} {3}:{4}:{5}",
                                                    localizedEndTime.Year,
                                                    localizedEndTime.Month,
                                                    localizedEndTime.Day,
                                                    localizedEndTime.Hour,
                                                    localizedEndTime.Minute,
                                                    localizedEndTime.Second);

                            if (timeZoneValue.Hours == 0)
                            {
                                endTimeText += " (UTC)";
                            }
                            else if (timeZoneValue.Minutes > 0)
                            {
                                endTimeText += string.Format(" (UTC{0:+#;-#;0}:{1})", timeZoneValue.Hours, timeZoneValue.Minutes);
                            }
                            else
                            {
                                endTimeText += string.Format(" (UTC{0:+#;-#;0})", timeZoneValue.Hours);
                            }

                            popupMessage = string.Format(LocalizationDataRepository.TranslateText("Text/StartScene/ServerData/BannedUser"),
                                                                                            endTimeText);
                        }
                        break;
                    default:
                        // Unknown codes are first looked up as a localization key, such as
                        // "Text/Error/Code/SOME_CODE".
                        string failResaonKey = string.Format("Text/Error/Code/{0}", splitFailReason[0]);

                        if (LocalizationDataRepository.Contains(failResaonKey))
                        {
                            popupMessage = LocalizationDataRepository.TranslateText(failResaonKey);
                        }
                        else
                        {
                            string errorCode = splitFailReason[0];
                            byte[] byteContents = Encoding.UTF8.GetBytes(errorCode);
                            // Without a translation, the generic login failure text is shown with
                            // the 32-bit xxHash of the code's UTF-8 bytes as a numeric code
                            // instead of the raw code text.
                            uint hash = xxHashSharp.xxHash.CalculateHash(byteContents);

                            popupMessage = string.Format("{0}\n(code - {1})", LocalizationDataRepository.TranslateText("Text/Error/LoginFail"), hash);
                        }
                        break;
                }

                // NO_SUCH_USER, and reasons with too few fields, leave popupMessage empty, so no
                // dialogue appears. Otherwise the coroutine waits for confirmation and then ends
                // without retrying the login.
                if (popupMessage.IsNullOrEmpty() == false)
                {
                    ModalModule.OpenDialogueMessage openDialogueMessage = new ModalModule.OpenDialogueMessage()
                    {
                        Description = popupMessage,
                        OnConfirmAction = () => new RetryConfirmed().Dispatch(),
                    };
                    openDialogueMessage.Dispatch();
                    yield return WaitFor.Message<RetryConfirmed>();
                }
            }
        }

        /// <summary>
        /// Requests a waiting-line entry ticket before RPC connects. It is skipped when the
        /// UseWaitingLine check fails or the chosen server lists no waiting-line host.
        /// </summary>
        private IEnumerator TryEntryTicket_Request()
        {
            if (!GameSystem.IsConfigOn("UseWaitingLine", true) || targetServer.WaitingLineServerAddress.IsNullOrEmpty())
            {
                yield break;
            }

            string[] waitingLineServers = targetServer.WaitingLineServerAddress.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string waitingLineServerAddress = string.Empty;
            int waitingLineServerCount = waitingLineServers.Length;

            if (waitingLineServerCount > 0)
            {
                float waitingLineCheckDelaySec = 1f;

                // With more than one token, a last token that parses as a float is taken as the
                // poll delay, clamped to at least 1 second, and excluded from the host choice. For
                // example, "a b 3" gives a 3 second delay and picks a or b, and "a 0.5" gives 1
                // second and picks a.
                if (waitingLineServerCount > 1)
                {
                    string delayStr = waitingLineServers[waitingLineServerCount - 1];
                    float delay = 0f;

                    if (float.TryParse(delayStr, out delay))
                    {
                        waitingLineCheckDelaySec = Mathf.Max(delay, 1f);
                        waitingLineServerCount--; // 마지막이 딜레이였으므로
                    }
                }

                // Random.Range with int arguments excludes the upper bound, so the pick spreads
                // across the hosts and never lands on the removed delay token.
                waitingLineServerAddress = waitingLineServers[UnityEngine.Random.Range(0, waitingLineServerCount)];

                if (!waitingLineServerAddress.IsNullOrEmpty())
                {
                    // 대기열 서버에 접속할 때 딜레이를 설정한다.
                    LoginModule loginModule = GameSystem.FindModule<LoginModule>();
                    // The address and delay are stored on LoginModule only if it is registered,
                    // but the ticket request is sent either way.
                    if (loginModule != null)
                    {
                        loginModule.WaitingLineServerAddress = waitingLineServerAddress;
                        loginModule.WaitingLineCheckDelaySecond = waitingLineCheckDelaySec;
                    }

                    // 대기열에 입장권을 요청
                    LoginModule.RecieveEntryTicketRequest entryTicketReq = new LoginModule.RecieveEntryTicketRequest();
                    yield return WaitFor.Reply(entryTicketReq);
                }
            }
        }

        /// <summary>
        /// Registers NoticeBoardModule and a new RPCModule for the chosen endpoint, then waits
        /// frame by frame until the connection reports Connected; this method sets no time limit.
        /// </summary>
        private IEnumerator ConnectRPC()
        {
            GameSystem.RegisterModule(new NoticeBoardModule());

            // A non-empty OverrideServerEndpoint config value replaces the server list's game
            // server address.
            string serverEndpoint = !GameSystem.Config.Get("OverrideServerEndpoint").IsNullOrEmpty()
                                            ? GameSystem.Config.Get("OverrideServerEndpoint")
                                            : targetServer.GameServer;

            RPCModule.SetServerEndpoint(serverEndpoint);
            SetConnectionInfoText(serverEndpoint);
            RPCModule rpc = new RPCModule();
            GameSystem.RegisterModule(rpc);

            while (rpc.State != DrasaBex.Connection.State.Connected)
            {
                yield return WaitFor.Update();
            }
        }

        /// <summary>
        /// Always passes the endpoint to the debug canvas. The on-screen label shows the endpoint
        /// and FeatureMatrix value only when FeatureMatrix is set to something other than "Release"
        /// and EnableDebugConnectionInfo is on.
        /// </summary>
        private void SetConnectionInfoText(string serverEndPoint)
        {
            // This local holds the FeatureMatrix config value and hides the targetServer field
            // within this method.
            string targetServer = GameSystem.Config.Get("FeatureMatrix");
            bool isEnable = GameSystem.IsConfigOn("EnableDebugConnectionInfo");

            GameSystem.FindModule<DebugInfoCanvasController>().SetServerEndpointText(serverEndPoint);

            if (!targetServer.IsNullOrEmpty() && targetServer != "Release")
            {
                if (isEnable == true)
                {
                    infoText.transform.parent.SetActive(true);
                    infoText.CheckDefaultFont().text = string.Format("{0}\n{1}", serverEndPoint, targetServer);
                }
            }
        }

        /// <summary>
        /// Plays one randomly chosen start voice. It loads only that sound group from Resources
        /// under the "UsedUrgently" key and plays it after the configured delay.
        /// </summary>
        private void PlayBattleLineVoice()
        {
            SoundModule module = GameSystem.FindModule<ClientMV.Sound.SoundModule>();
            if (module == null)
            {
                return;
            }

            AppStartVoiceData data = IxmeZa.JsonAsset.Load<AppStartVoiceData>("Data/AppStartVoiceData", false);
            if (data == null)
            {
                Debug.LogError("Failed to load AppStartVoiceData");
                return;
            }

            float delay = data.Delay;
            string selectedName = data.SoundGroups[UnityEngine.Random.Range(0, data.SoundGroups.Count)];
            module.LoadSoundGroupsFromResources("UsedUrgently", "Sounds/Prefabs/AppStart/", new string[] { selectedName });
            IxmeZa.DOVirtualEx.DelayedCallFix(delay, () =>
            {
                ClientMV.Sound.SoundModule.PlaySoundGroup(selectedName);
                // Unused assets are unloaded after playback starts.
                Resources.UnloadUnusedAssets();
            });
        }
    }
}
