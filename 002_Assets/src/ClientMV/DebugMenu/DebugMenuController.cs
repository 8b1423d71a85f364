/*
 * Builds and runs the in-duel debug panel. On registration it creates the debug prefab under the
 * UI layer root, caches its sub-panels and wires the open button to dispatch an option-menu
 * message. Message handlers open, close and reset the menu, and a one-time "RegisterButton"
 * message fills the scroll panel with cheat buttons chosen by duel type, the duel's debug flag and
 * a feature setting. Most buttons resolve modules through GameSystem, queue duel actions or drive
 * the presentation scheduler, and then close the menu, which re-enables the dev assist module that
 * the search sub-panels turn off. Recruiting takes two steps: a stored name and player, then the
 * next slot click queues the recruit action.
 */
using Melvezo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ClientMV.UI;
using ClientMV.AssetBundle;
using EvtaRel;
using EvtaRel.Duel;
using static MVUIInputModule;
using IxmeZa;
using DarkTonic.MasterAudio;
using EvtaRel.Data;
using ClientMV.Data;
using EvtaRel.Duel.AI;
using ClientMV.Sound;
using ClientMV.DuelScene;
using System.Linq;
using Sirenix.Utilities;
using UnityEngine.UI;
using ClientMV.Cutscene;
using System;
using ClientMV.Presentation;
using ClientMV.UI.Modal;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using Slot = ClientMV.DuelScene.Slot;
using Character = ClientMV.DuelScene.Character;
using Leader = EvtaRel.Duel.Leader;


namespace ClientMV.DebugMenu
{
    /// <summary>
    /// Module whose fields are filled through the SceneObject and Injection attributes;
    /// OnRegistered reads root and devModule and RegisterButton reads duelSceneMain, so they must
    /// be set before those calls.
    /// </summary>
    public class DebugMenuController : Module
    {

        // 한 번 실행되면 끝까지 등록되는 개발자 키
        private static bool isDevkeyRegistered = false;

        /// <summary>
        /// Per-instance flag, unlike the static one above: it stops a repeated "RegisterButton"
        /// message from adding every button a second time to this controller's panel, while a new
        /// controller instance starts false again.
        /// </summary>
        private bool isDevButtonRegisterd = false;


        /// <summary>
        /// Parent transform for the instantiated debug prefab.
        /// </summary>
        [SceneObject("Root/UILayers")]
        private Transform root;

        /// <summary>
        /// Enabled on registration and on every close, disabled on unregistration and while the
        /// character or card search panel is shown.
        /// </summary>
        [Injection]
        private GameDevAssistsModule devModule;

        [Injection]
        private ClientMV.DuelScene.DuelSceneMainModule duelSceneMain;

        /// <summary>
        /// Container shown and hidden by open and close; the sub-panel fields below are looked up
        /// inside it.
        /// </summary>
        private GameObject debugMenu;
        private GameObject debugPanel;
        /// <summary>
        /// The button list; ResetPanel leaves it as the only visible sub-panel.
        /// </summary>
        private GameObject scrollView;
        /// <summary>
        /// Search box shared by character search and card search, initialised differently by each.
        /// </summary>
        private GameObject characterSearch;
        private GameObject changeAIMode;
        private GameObject changeIngameState;
        private GameObject changeIngamePlayerState;
        private GameObject changeFieldState;

        private Button open;

        GameObject duelDebugPrefab;
        GameObject duelDebug;

        /// <summary>
        /// Target player for a pending forced recruit; set back to Neutral once the recruit is
        /// queued.
        /// </summary>
        private PlayerNo debugTargetPlayerNo;
        /// <summary>
        /// Non-null means a recruit is pending, and the next slot click consumes it; null means
        /// slot clicks are ignored here.
        /// </summary>
        private string debugCharacterName;

        /// <summary>
        /// DebugMenu Toggle 버튼 상태를 캐싱하는 딕셔너리
        /// </summary>
        private Dictionary<string, bool> toggleButtonValueCaches = new();
        

        public override void OnRegistered()
        {
            // The prefab is loaded from bundle resources each time the controller registers.
            duelDebugPrefab = BundleResources.Load<GameObject>("Prefabs/UI/DuelDebug");
            // Instantiated as a child of the UI layers root so it draws with the rest of the UI.
            duelDebug = UnityEngine.Object.Instantiate(duelDebugPrefab, root);

            // Replaces the "(Clone)" suffix that Unity adds to instantiated objects.
            duelDebug.name = "DuelDebug";

            debugMenu = duelDebug.FindChildByName("DebugMain");
            // The open button does not show the debug menu directly; it opens the option menu in
            // duel mode.
            open = duelDebug.FindChildByName<Button>("OpenDebugPanel");

            // The listener fills in the message, sets IsDuel to true, dispatches it and plays the
            // click sound on the button's own object.
            open.onClick.AddListener(delegate {
                ModalModule.OpenOptionMenu openOptionMsg = new ModalModule.OpenOptionMenu();
                openOptionMsg.IsDuel = true;

                openOptionMsg.Dispatch();
                SoundModule.PlayUISound(UISound.Click, open.gameObject);
            });
            // Each lookup uses the exact child name as spelled in the prefab hierarchy; renaming a
            // child there breaks the matching field.
            debugPanel = debugMenu.FindChildByName("DebugMenuPanel");
            scrollView = debugMenu.FindChildByName("Scroll View");
            characterSearch = debugMenu.FindChildByName("CharaceterSearch");
            changeAIMode = debugMenu.FindChildByName("ChangeAIMode");
            changeIngameState = debugMenu.FindChildByName("ChangeIngameState");
            
            changeFieldState = debugMenu.FindChildByName("ChangeFieldState");
            changeIngamePlayerState = debugMenu.FindChildByName("ChangeIngamePlayerState");
            // 개발자키 커멘드 등록, Register는 게임 실행중 한 번만 하면 됨
            if (isDevkeyRegistered == false)
            {
                // The flag is static, so it stays set across controller instances and this runs at
                // most once per process even when a new controller registers for each duel.
                RegisterDevKey();
                isDevkeyRegistered = true;
            }
            // Dev assists stay active for as long as this controller is registered.
            devModule.IsEnabled = true;
        }

        public override void OnUnregistering()
        {
            // Mirrors OnRegistered so the assists stop when the controller leaves.
            devModule.IsEnabled = false;
        }

        /// <summary>
        /// Hides or shows the whole debug instance, open button included; the null check covers
        /// calls made before OnRegistered has created it.
        /// </summary>
        public void SetButtonActive(bool isActive)
        {
            if (duelDebug != null)
                duelDebug.SetActive(isActive);
        }

        /// <summary>
        /// 디버그메뉴 오픈
        /// </summary>
        /// <param name="msg"></param>
        [Melvezo.Handler("OpenDebugMenu")]
        private void OnOpenDebugButtonClicked(DebugMenuMessage msg)
        {
            // 이미 메뉴가 열려있으면 닫음
            if(debugMenu.activeSelf)
            {
                // The same message both opens and closes, acting as a toggle.
                CloseDebugMenu();
            }
            else
            {
                debugMenu.SetActive(true);
                // Resetting on open makes the menu start at the button list instead of whichever
                // sub-panel was last left visible.
                ResetPanel();
            }
        }

        /// <summary>
        /// 디버그 메뉴 닫음
        /// </summary>
        /// <param name="msg"></param>
        [Handler("DebugMenu/CloseButton")]
        void OnClickCloseMenu(MVUIClick msg)
        {
            CloseDebugMenu();
        }

        [Handler("SetCharacterName")]
        void SetCharacterName(DebugMenuMessage msg)
        {
            // Stores the recruit target and name; nothing is queued until a slot is clicked.
            debugTargetPlayerNo = msg.Player;
            debugCharacterName = msg.InputName;
            var userSlotInputModule = GameSystem.FindModule<UserSlotInputModule>();
            // Refreshes slot glow for forced recruit mode before the menu closes, so the board is
            // ready for the slot click.
            userSlotInputModule.UpdateSlotGlowForForceCharacter();
            CloseDebugMenu();
        }

        [Handler("Slot")]
        void OnSlotClick(MVUIClick msg)
        {
            // A click can land on the slot itself or on the character standing in it; the fallback
            // uses the character's slot, so the clicked object must carry one of the two
            // components.
            var slot = msg.GameObject.GetComponent<Slot>();
            if (slot == null)
                slot = msg.GameObject.GetComponent<Character>().Slot;
            // Without a pending name this handler does nothing, so ordinary slot clicks are
            // unaffected.
            if (debugCharacterName != null)
            {
                // Turns the slot glow off again once the target slot has been picked.
                var disableSlotPresentation = new DisableSlotPresentation();
                disableSlotPresentation.SlotGlow = true;
                disableSlotPresentation.Dispatch();
                // The action is built before the pending fields are cleared, because it takes
                // their current values.
                var action = new RecruitCharacterDebug(debugTargetPlayerNo, slot.SlotEnum, debugCharacterName);
                // Clearing both fields makes each recruit one-shot; another recruit has to go
                // through the search box again.
                debugCharacterName = null;
                debugTargetPlayerNo = PlayerNo.Neutral;
                // The recruit is queued through the duel scene's AddActionMessage, not run
                // immediately.
                var addActionMsg = new DuelSceneMainModule.AddActionMessage();
                addActionMsg.Action = action;
                addActionMsg.Dispatch();
            }
        }

        [Handler("CloseMenu")]
        void CloseMenu(DebugMenuMessage msg)
        {
            CloseDebugMenu();
        }

        // debugMenu 끄기
        private void CloseDebugMenu()
        {
            // Re-enables dev assists here because the search panels turn them off and they return
            // through this close path.
            devModule.IsEnabled = true;
            // Reset happens before hiding, so the next open starts from the button list.
            ResetPanel();
            debugMenu.SetActive(false);
        }


        // 디버그메뉴의 각 항목들의 상태 리셋
        private void ResetPanel()
        {
            // Only the button list stays visible; every other sub-panel is hidden.
            scrollView.SetActive(true);
            characterSearch.SetActive(false);
            changeAIMode.SetActive(false);
            changeIngameState.SetActive(false);
            changeFieldState.SetActive(false);
            changeIngamePlayerState.SetActive(false);
        }

        /// <summary>
        /// Preloads effects one after another, waiting on each: the duel scene, two fixed leaders,
        /// then every card in both sample decks. StartDuel starts it with Chore.Execute after the
        /// duel starts.
        /// </summary>
        IEnumerator PreloadAsync()
        {
            yield return EffectPreload.PreloadAsync(EffectPreload.Source.Scene, "Duel");
            yield return EffectPreload.PreloadAsync(EffectPreload.Source.Leader, "SpiderManPeterParker");
            yield return EffectPreload.PreloadAsync(EffectPreload.Source.Leader, "VenomEdwardBrock");

            // These are the same two sample decks that StartDuel hands to the duel.
            SampleDeckData sampleDeck1 = DB.InitialDeckDataRepository.Get(InitialDeckDataRepository.SampleDeckName1);
            SampleDeckData sampleDeck2 = DB.InitialDeckDataRepository.Get(InitialDeckDataRepository.SampleDeckName2);
            foreach (var card in sampleDeck1.Cards)
            {
                yield return EffectPreload.PreloadAsync(EffectPreload.Source.Card, card);
            }
            foreach (var card in sampleDeck2.Cards)
            {
                yield return EffectPreload.PreloadAsync(EffectPreload.Source.Card, card);
            }
        }
        [Handler("RegisterButton")]
        // 디버그 패널에 버튼 등록하기, 디버그 메뉴가 치트와 연결되는 지점.
        void OnRegisterButton(DebugMenuMessage msg)
        {
            // The button set is built once per instance; IsDebugUsable on the current duel decides
            // whether the cheat buttons are included.
            if (!isDevButtonRegisterd)
            {
                // Debug기능의 활성화 여부를 체크하여 true인 경우 듀얼 디버그 기능 등록
                RegisterButton(duelSceneMain.Duel.IsDebugUsable);
                isDevButtonRegisterd = true;
            }
        }

        // 키보드 단축키 등록
        void RegisterDevKey()
        {
        }

        // 버튼 등록 : 패널의 단축키컨트롤러(치트)와 실제 치트 로직을 연결하는 지점
        public void RegisterButton(bool isDebugUsable)
        {

            // Buttons are added to the DebugPanelScrollView on the debug panel; each entry pairs a
            // label with a callback and a colour.
            DebugPanelScrollView panelController = debugPanel.GetComponent<DebugPanelScrollView>();

            //필수 치트모두 항상 버튼에 등록
            if (duelSceneMain.Duel.DuelType == DuelType.SpecialMission)
            {
                // Wave skip appears only in SpecialMission duels, whatever the debug flag says.
                panelController.RegisterButton("Wave Skip(M)", () => { SkipWave(); CloseDebugMenu(); }, Color.yellow);
            }
            //치트사용이 가능한 경우에만 버튼 등록
            if (isDebugUsable)
            {
                // Forced win needs the duel's debug flag.
                panelController.RegisterButton("Win(F8)", () => { ForceWin(); CloseDebugMenu(); }, Color.yellow);
            }
            // Forfeit is registered whatever the debug flag says.
            panelController.RegisterButton("Lose", () => { GiveUpDuel(); CloseDebugMenu(); }, Color.yellow);

            //치트사용이 가능한 경우에만 버튼 등록
            if (isDebugUsable)
            {
            // The rest of this block is added only when the duel allows debug use.
            panelController.RegisterButton("End Battle", () => { EndBattle(); CloseDebugMenu(); }, Color.yellow);

            // AddResource uses its default delta of 10, which matches the label.
            panelController.RegisterButton("Add Resource 10", () => { AddResource(); CloseDebugMenu(); }, new Color(1, 0.5f, 0));
            // Search buttons leave the menu open and swap the list for the search box; the menu
            // later closes through SetCharacterName or CloseMenu.
            panelController.RegisterButton("Add Card(F7)", () => { ShowCardSearchMenu(duelSceneMain.MyPlayerNo); }, new Color(1, 0.5f, 0));
            panelController.RegisterButton("Recruit Character(F5)", () => { ShowCharacterSearchMenu(duelSceneMain.MyPlayerNo); }, new Color(1, 0.5f, 0));
            // Same search as above, but the recruit goes to the opponent's side.
            panelController.RegisterButton("Recruit Enemy Character(Shift + F5)", () => { ShowCharacterSearchMenu(duelSceneMain.OpponentPlayerNo); }, new Color(1, 0.5f, 0));
            panelController.RegisterButton("Remove Character(F6)", () => { ForceRemove(); CloseDebugMenu(); }, new Color(1, 0.5f, 0));
            panelController.RegisterButton("Save Duel(F2)", () => { SaveDuel(); CloseDebugMenu(); }, Color.yellow);
            panelController.RegisterButton("Load Duel(F3)", () => { LoadDuel(); CloseDebugMenu(); }, Color.yellow);
            panelController.RegisterButton("Save Replay Duel", () => { SaveReplayDuel(); CloseDebugMenu(); }, Color.cyan);
            panelController.RegisterButton("ReplayDuel", () => { ReplayDuel(isShowHandCard: false); CloseDebugMenu(); }, Color.cyan);
            panelController.RegisterButton("Replay(ShowHand)", () => { ReplayDuel(isShowHandCard: true); CloseDebugMenu(); }, Color.cyan);
            // The AI panel replaces the list and stays open; it closes through the menu's close
            // handlers.
            panelController.RegisterButton("Change My AI", () => { ShowChangeAIModeMenu(duelSceneMain.MyPlayerNo); }, Color.green);
            panelController.RegisterButton("Change Opponent AI", () => { ShowChangeAIModeMenu(duelSceneMain.MyPlayerNo.GetOppositePlayerNo()); }, Color.green);
            panelController.RegisterButton("Change Ingame State", () => { ShowChangeIngameStateMenu(); }, Color.yellow);
            panelController.RegisterButton("Change Player State", () => { ShowChangeIngamePlayerStateMenu(); }, Color.yellow);
            panelController.RegisterButton("Change Field State", () => { ShowChangeFieldStateMenu(); }, Color.yellow);
            panelController.RegisterButton("Turn End", () => { EndPhase(); CloseDebugMenu(); }, Color.yellow);
            }

            // The speed buttons are added only when the feature value, cast to int, is 0.
            if ((int)FeatureMatrix.Get("ModifySpeedOnDebugMenu") == 0) 
            {
                // These buttons leave the menu open so they can be pressed repeatedly.
                panelController.RegisterButton("Skip 5s(F9)", () => { Skip5Seconds(); }, new Color(0.1f, 0.5f, 1));
                panelController.RegisterButton("Speed Up(F10)", () => { SpeedUp(); }, new Color(0.1f, 0.5f, 1));
                panelController.RegisterButton("Speed Down(F11)", () => { SpeedDown(); }, new Color(0.1f, 0.5f, 1));
                panelController.RegisterButton("Speed Reset(F12)", () => { SpeedReset(); }, new Color(0.1f, 0.5f, 1));
            }

            //치트사용이 가능한 경우에만 버튼 등록
            if (isDebugUsable) 
            {
            // Reads the effective trigger state from DuelCalculator for my player and writes the
            // opposite into BattleConfig.EnableTrigger, so the toggle follows the calculated state
            // rather than a cached value.
            panelController.RegisterButton("Toggle Trigger", () => {
                var IsTriggerEnabled = DuelCalculator.IsTriggerEnabled(duelSceneMain.Duel, duelSceneMain.MyPlayerNo);
                if (IsTriggerEnabled)
                {
                    duelSceneMain.Duel.BattleConfig.EnableTrigger = false;
                    Debug.Log("트리거 비활성화");
                }
                else
                {
                    duelSceneMain.Duel.BattleConfig.EnableTrigger = true;
                    Debug.Log("트리거 활성화");
                }
                CloseDebugMenu(); }, Color.cyan);
            }

            // Uses the registered DebugInfoCanvasController module; the menu stays open.
            panelController.RegisterButton("Toggle Debug Info", () => {
                var canvas = GameSystem.FindModule<DebugInfoCanvasController>();
                canvas.ToggleDisplay();
            }, Color.cyan);

            // Log display is toggled through a static call on LogCanvasController.
            panelController.RegisterButton("Toggle Log", () => {
                LogCanvasController.ToggleDisplay();
            }, Color.cyan);

            #region DebugMenu Toggle 목록
            // The config key stores a "disable" flag while the button shows "enabled", so both
            // directions invert: with the key unset (false) the button starts ON, and pressing it
            // writes true and shows OFF.
            RegisterToggleButton(panelController,
                buttonName: "AutoQualityChange",
                initialValue: !GameSystem.Config.GetBool("DisableAutoQualityChange", false),
                buttonColor: Color.magenta,
                onToggle: (value) => GameSystem.Config.SetBool("DisableAutoQualityChange", !value));
            
            // Restarts through the RestartManager in the IxmeZa namespace.
            panelController.RegisterButton("Restart Game", () => { IxmeZa.RestartManager.Restart(); }, Color.magenta);

            #region BattleLine AttackAnimation 확인용
            // Each attack-option toggle starts OFF in the cache whatever the module currently
            // holds; the first press sets its options to true and shows ON.
            RegisterBattleLineAttackOptionToggle(panelController,
                buttonName: "BLA_LeaderPopup",
                optionsToToggle: new BattlelineAttackType[] { BattlelineAttackType.UseAssistCallOut },
                buttonColor: Color.red);

            RegisterBattleLineAttackOptionToggle(panelController,
                buttonName: "BLA_GroupCutIn",
                optionsToToggle: new BattlelineAttackType[] { BattlelineAttackType.UseGroupPanel },
                buttonColor: Color.red);

            RegisterBattleLineAttackOptionToggle(panelController,
                buttonName: "BLA_SideCutIn",
                optionsToToggle: new BattlelineAttackType[] { BattlelineAttackType.UseSideCutIn },
                buttonColor: Color.red);

            RegisterBattleLineAttackOptionToggle(panelController,
                buttonName: "BLA_CharacterPanel",
                optionsToToggle: new BattlelineAttackType[] { BattlelineAttackType.UseLastCharacterPanel },
                buttonColor: Color.red);

            // One button drives all four onomatopoeia-related options together.
            var letteringOptions = new BattlelineAttackType[] 
            { 
                BattlelineAttackType.UseInitiationOnomatopoeic,
                BattlelineAttackType.UseAttackCountOnomatopoeic,
                BattlelineAttackType.UseOnomatopoeicEffect,
                BattlelineAttackType.UseSmashOnomatopoeic
            };

            RegisterBattleLineAttackOptionToggle(panelController,
                buttonName: "BLA_Lettering",
                optionsToToggle: letteringOptions,
                buttonColor: Color.red);

            RegisterBattleLineAttackOptionToggle(panelController,
                buttonName: "BLA_AtkCounter",
                optionsToToggle: new BattlelineAttackType[] { BattlelineAttackType.UseAttackCount },
                buttonColor: Color.red);

            // Locks the options, sets every attack option to false, queues a TurnSkip AI script
            // and makes the opponent ignore damage. It does not touch toggleButtonValueCaches, so
            // the toggle labels keep their previous ON or OFF text.
            panelController.RegisterButton("BLA TestSetting", () =>
            {
                AllOutAttackOptionModule module = GameSystem.FindModule<AllOutAttackOptionModule>();
                module.LockOption = true;
                // Enum.GetValues covers every defined BattlelineAttackType, so options added later
                // are also set to false.
                foreach (BattlelineAttackType type in Enum.GetValues(typeof(BattlelineAttackType)))
                {
                    Debug.Log($"{type}: {false}");
                    module.SetOption(type, false);
                }

                DuelModule duelModule = GameSystem.FindModule<DuelModule>();
                // Queued through DuelModule, so the AI change takes effect when the action runs.
                duelModule.AddDuelAction(new SetAIScript(duelSceneMain.MyPlayerNo, duelSceneMain.OpponentPlayerNo, AIMode.TurnSkip));
                Debug.Log($"AIMode: {AIMode.TurnSkip}");
                duelSceneMain.Duel.OpponentPlayer.SetIgnoreDamage(true);
                Debug.Log($"OpponentIgnoreDamage: {true}");
            }, Color.magenta);
            #endregion

            #endregion
        }
        #region DebugMenu Toggle 등록 함수
        /// <summary>
        /// Wraps a set of attack options in one toggle; the module is looked up each time the
        /// button is pressed, not when the button is registered.
        /// </summary>
        private void RegisterBattleLineAttackOptionToggle(DebugPanelScrollView debugScrollView, string buttonName, BattlelineAttackType[] optionsToToggle, Color buttonColor)
        {
            Action<bool> toggleAction = (value) =>
            {
                AllOutAttackOptionModule module = GameSystem.FindModule<AllOutAttackOptionModule>();
                foreach (BattlelineAttackType optionType in optionsToToggle)
                {
                    // All listed options receive the same value.
                    module.SetOption(optionType, value);
                }

                // LockOption is set after the options on every press, in both directions.
                module.LockOption = true;
            };

            RegisterToggleButton(debugScrollView, buttonName, buttonColor, toggleAction);
        }

        /// <summary>
        /// initialValue defaults to false; it seeds the cache and the first label.
        /// </summary>
        private void RegisterToggleButton(DebugPanelScrollView debugScrollView, string buttonName, Color buttonColor, Action<bool> onToggle, bool initialValue = false)
        {
            // Plain assignment, so registering the same name again resets the cached value.
            toggleButtonValueCaches[buttonName] = initialValue;
            debugScrollView.RegisterButton(buttonName, () => { // 버튼 선언
                // The button name is captured by the closure, so each press flips that button's
                // own cache entry.
                bool value = !toggleButtonValueCaches[buttonName];
                toggleButtonValueCaches[buttonName] = value;

                // The label is updated before the callback runs, so it changes even if the
                // callback throws.
                SetToggleButtonText(debugScrollView, buttonName, value);
                onToggle?.Invoke(value);
            }, buttonColor);

            // Writes the initial ON or OFF label right after registration.
            SetToggleButtonText(debugScrollView, buttonName, initialValue); // 버튼 초기화
        }

        private void SetToggleButtonText(DebugPanelScrollView debugScrollView, string buttonName, bool value)
        {
            // When the panel cannot return the button, the label update is skipped silently.
            var button = debugScrollView.GetButton(buttonName);
            if (button != null)
            {
                var text = button.GetComponentInChildren<Text>();
                // For example "BLA_Lettering" with value true becomes "BLA_Lettering ON".
                text.text = buttonName + (value == false ? " OFF" : " ON");
            }
        }
        #endregion

        // 듀얼상태를 저장하는 함수
        void SaveDuel()
        {
            // Saves the logic duel together with the scene parameter it was started with.
            var duelModule = GameSystem.FindModule<DuelModule>();
            var parameter = GameSystem.FindModule<DuelSceneMainModule>().DuelSceneParameter;
            DuelSnapshot.SaveCurrentDuel(duelModule.Duel, parameter);
        }

        void SaveReplayDuel()
        {
            var parameter = GameSystem.FindModule<DuelSceneMainModule>().DuelSceneParameter;
            // Only the scene parameter is passed here; the duel itself is not.
            DuelSnapshot.SaveReplayDuel(parameter);
        }

        // 저장된 듀얼을 로드하는 함수
        void LoadDuel()
        {
            // Loading and replay go through DuelSnapshot; this controller passes no file of its
            // own.
            DuelSnapshot.LoadJsonDuel();
        }

        void ReplayDuel(bool isShowHandCard = false) 
        {
            // isShowHandCard selects the replay mode that shows hand cards.
            DuelSnapshot.ReplayJsonDuel(isShowHandCard:isShowHandCard);
        }

        // 특정 캐릭터를 치트키로 강제로 없애는 함수
        void ForceRemove()
        {
            // Puts slot input into remove mode and refreshes slot glow; the removal itself is left
            // to UserSlotInputModule.
            var slotInputModule = Melvezo.GameSystem.FindModule<ClientMV.DuelScene.UserSlotInputModule>();
            slotInputModule.EnableRemoveMode();
            slotInputModule.UpdateSlotGlowForForceRemoveCharacter();
        }

        // 상대(CPU)를 치트키로 강제로 게임을 지게하는 함수
        void ForceWin()
        {
            var duelModule = GameSystem.FindModule<DuelModule>();
            // This local shadows the injected duelSceneMain field; both are used only for
            // MyPlayerNo.
            var duelSceneMain = GameSystem.FindModule<DuelSceneMainModule>();
            // 무한 듀얼일 경우
            if (duelModule.Duel.DuelType == DuelType.Infinity)
            {
                // 게임이 시작했는지 & 게임이 종료되지 않았는지 체크
                if (duelModule.Duel.HasFlag(DuelFlag.DuelStarted) && !duelModule.Duel.IsDuelEnd)
                {
                    // In Infinity duels the win is queued only between duel start and duel end,
                    // and no presentation skip follows.
                    duelModule.AddDuelAction(new DuelActionForceDuelWinScript(duelSceneMain.MyPlayerNo));
                }
            }
            else
            {
                duelModule.AddDuelAction(new DuelActionForceDuelWinScript(duelSceneMain.MyPlayerNo));
                // Outside Infinity the win is queued unconditionally and then 60 seconds of
                // presentation are skipped.
                ClientMV.Presentation.Scheduler.Skip(60);
            }
        }

        // 치트키로 상대의 PresentationControl이 종료된 이후 항복시키기
        void ForceWinAfterPresentation()
        {
            // Same as the non-Infinity win path, but with no presentation skip.
            var duelModule = GameSystem.FindModule<DuelModule>();
            var duelSceneMain = GameSystem.FindModule<DuelSceneMainModule>();

            duelModule.AddDuelAction(new DuelActionForceDuelWinScript(duelSceneMain.MyPlayerNo));
        }

        // 치트키로 플레이어(User)를 강제로 항복시키는 함수
        void GiveUpDuel()
        {
            var duelModule = GameSystem.FindModule<DuelModule>();
            if (duelModule.Duel.DuelType == DuelType.Infinity)
            {
                // 게임이 시작했는지 & 게임이 종료되지 않았는지 체크
                if (duelModule.Duel.HasFlag(DuelFlag.DuelStarted) && !duelModule.Duel.IsDuelEnd)
                {
                    // Infinity duels use the same start and end check as ForceWin.
                    duelModule.GiveUpDuel();
                }
            }
            else
            {
                // Here the skip comes before the forfeit, which is the reverse of the order in
                // ForceWin.
                ClientMV.Presentation.Scheduler.Skip(60);
                duelModule.GiveUpDuel();
            }
        }

        // 치트키로 Presentation이 종료된 이후 항복시키는 함수
        void GiveUpDuelAfterPresentation()
        {
            var duelModule = GameSystem.FindModule<DuelModule>();
            duelModule.GiveUpDuel();
        }

        void EndBattle()
        {
            var duelModule = GameSystem.FindModule<DuelModule>();
            var duelSceneMain = GameSystem.FindModule<DuelSceneMainModule>();

            // Ends the battle by queuing a debug action that sets the opponent's HP to zero.
            duelModule.AddDuelAction(new SetPlayerHpZeroDebug(duelSceneMain.OpponentPlayerNo));
        }

        // 5초 스킵
        void Skip5Seconds()
        {
            // The argument is in seconds, as the 5-second label and the 60-second skips elsewhere
            // use it.
            ClientMV.Presentation.Scheduler.Skip(5);
        }

        // 2 배속
        void SpeedUp()
        {
            // The scheduler speed is multiplied by 2.
            ClientMV.Presentation.Scheduler.MultiplySpeed(2);
        }

        // 0.5 배속
        void SpeedDown()
        {
            ClientMV.Presentation.Scheduler.MultiplySpeed(0.5f);
        }

        // 원래 속도로 되돌림
        void SpeedReset()
        {
            ClientMV.Presentation.Scheduler.ResetSpeed();
        }

        /// <summary>
        /// Runs only on my turn during MainPhase; at any other time the button does nothing.
        /// </summary>
        void SkipWave()
        {
            var duelModule = GameSystem.FindModule<DuelModule>();
            var duelSceneMain = GameSystem.FindModule<DuelSceneMainModule>();

            if (duelModule.Duel.TurnSide == duelSceneMain.MyPlayerNo &&
                duelModule.Duel.Phase == Phase.MainPhase)
            {
                var playerNo = duelSceneMain.MyPlayerNo;
                // Two executions are queued in order: the wave skip, then a move to the next
                // phase.
                duelModule.AddDuelAction(new AddExecutionScript(duelSceneMain.MyPlayerNo, new SkipWave()));
                // GetNextPhase is evaluated now, while building the action, before the SkipWave
                // execution has run.
                duelModule.AddDuelAction(new AddExecutionScript(duelSceneMain.MyPlayerNo, new SetPhase(playerNo, duelModule.Duel.GetNextPhase())));
                // Skips 10 seconds of presentation so the phase change shows without waiting.
                ClientMV.Presentation.Scheduler.Skip(10);
            }
        }

        void ShowCharacterSearchMenu(PlayerNo playerNo)
        {
            // Looks up the registered controller through GameSystem and changes that instance's
            // fields rather than this one's.
            var debugMenu = GameSystem.FindModule<DebugMenuController>();
            // Dev assists stay off until CloseDebugMenu turns them back on.
            debugMenu.devModule.IsEnabled = false;
            debugMenu.debugMenu.SetActive(true);
            debugMenu.scrollView.SetActive(false);
            debugMenu.characterSearch.SetActive(true);
            debugMenu.changeAIMode.SetActive(false);
            debugMenu.changeIngameState.SetActive(false);
            // The shared search box is initialised for characters and for the target player.
            debugMenu.characterSearch.GetComponent<SearchBox>().InitCharacterSearch(playerNo);
        }

        void ShowCardSearchMenu(PlayerNo playerNo)
        {
            var debugMenu = GameSystem.FindModule<DebugMenuController>();
            debugMenu.devModule.IsEnabled = false;
            debugMenu.debugMenu.SetActive(true);
            debugMenu.scrollView.SetActive(false);
            debugMenu.characterSearch.SetActive(true);
            debugMenu.changeAIMode.SetActive(false);
            debugMenu.changeIngameState.SetActive(false);
            // The same panel switch as character search, but the box is initialised for cards.
            debugMenu.characterSearch.GetComponent<SearchBox>().InitCardSearch(playerNo);
        }

        void ShowChangeAIModeMenu(PlayerNo playerNo)
        {
            scrollView.SetActive(false);
            var duelModule = GameSystem.FindModule<DuelModule>();
            // Reads the player's current AI mode so the panel opens showing it; GetAIPlayer must
            // return a player for this side.
            var ai = duelModule.Duel.GetAIPlayer(playerNo);

            changeAIMode.SetActive(true);
            changeAIMode.transform.GetComponent<ChangeAIMode>().UpdateAIModeMenu(playerNo, ai.AIMode);
        }

        void ShowChangeIngameStateMenu()
        {
            scrollView.SetActive(false);
            changeIngameState.SetActive(true);
            // Each state panel is refreshed every time it is shown, so it reflects the current
            // duel.
            changeIngameState.transform.GetComponent<ChangeIngameState>().UpdateIngameStateMenu();
        }

        void ShowChangeIngamePlayerStateMenu()
        {
            scrollView.SetActive(false);
            changeIngamePlayerState.SetActive(true);

            changeIngamePlayerState.transform.GetComponent<ChangeIngamePlayerState>().UpdateChangeIngamePlayerStateMenu();

        }

        void ShowChangeFieldStateMenu()
        {
            scrollView.SetActive(false);
            changeFieldState.SetActive(true);
            changeFieldState.transform.GetComponent<ChangeFieldState>().UpdateFieldStateMenu();
        }

        void SkipCutscene()
        {
            var cutsceneController = GameSystem.FindModule<CutsceneController>();
            // Ends the active cutscene through CutsceneController.
            cutsceneController.End();
        }

        void EndPhase()
        {
            var duelSceneMain = GameSystem.FindModule<DuelSceneMainModule>();
            var duel = duelSceneMain.Duel;
            var duelModule = GameSystem.FindModule<DuelModule>();

            // The end-phase action comes from the duel itself and is queued like the other cheats.
            duelModule.AddDuelAction(duel.CreateEndPhaseAction());
        }

        void AddResource(int delta = 10)
        {
            var duelModule = GameSystem.FindModule<DuelModule>();
            // Reads UserPlayer's count but writes to MyPlayerNo; the action sets an absolute
            // value, for example 3 plus the default 10 becomes 13.
            int originalResource = duelModule.Duel.UserPlayer.ResourceCount;
            DuelActionSetResourceDebug action = new DuelActionSetResourceDebug(duelModule.Duel.MyPlayerNo, originalResource + delta);
            duelModule.AddDuelAction(action);

            var myPlayerHand = GameSystem.FindModule<MyPlayerHandModule>();
            // Refreshes hand card availability after queuing the resource change.
            myPlayerHand.UpdateDisable();
        }


        /// <summary>
        /// Starts a test PVE duel directly in the scene: it initialises bundles and modules, builds
        /// fixed leaders, decks and AIs, starts the duel, then preloads effects, cards and sound.
        /// </summary>
        void StartDuel(PlayerNo myPlayerNo)
        {
            // The AssetBundleSimulator config value defaults to true; when it is explicitly false
            // the method logs and returns before touching anything.
            if (GameSystem.Config.GetBool("AssetBundleSimulator", true) == false)
            {
                Debug.LogError("Config의 AssetBundleSimulator가 true여야 듀얼씬에서 바로 듀얼을 시작할 수 있습니다.");
                return;
            }
            DB.PreAssetBundleInit();

            // Both bundle-dependent init steps run before the duel modules are created.
            GameSystem.FindModule<AssetBundleModule>().InitRelatedModulesAfterSettleAppBundles();
            GameSystem.FindModule<AssetBundleModule>().InitRelatedModulesAfterSettleOtherBundles();
            var battle = GameObject.Find("Front Layers");
            // 듀얼에 사용할 모듈들 초기화
            var duelModules = DuelFactory.CreateDuelModules(DuelType.PVE);
            // Each duel module is registered before the duel is initialised.
            foreach (var mod in duelModules)
                GameSystem.RegisterModule(mod);
            // 듀얼 파라미터 세팅
            var ai = AIModeExtMethod.ConvertConfigModeString(GameSystem.Config.Get("OpponentAIMode"));

            int defaultLeaderHP = 1000;
            // When CommonConstants contains LeaderHpDefault, its value replaces the 1000 set
            // above.
            DB.CommonConstants.TryGetValue("LeaderHpDefault", out defaultLeaderHP);

            // The leaders are created with their own DefaultHp, while the HP arrays below use
            // defaultLeaderHP.
            var leader1 = DB.LeaderDataRepository.CreateLogicLeader("SpiderManPeterParker", DB.LeaderDataRepository.Find("SpiderManPeterParker").DefaultHp);
            var leader2 = DB.LeaderDataRepository.CreateLogicLeader("BlackPantherTChalla", DB.LeaderDataRepository.Find("BlackPantherTChalla").DefaultHp);
            // As Player1 my side runs CardPickGraphAlgoEasyBoss and the opponent runs the
            // configured mode; as any other player my side runs the configured mode and the
            // opponent's AI is disabled.
            var userAI = myPlayerNo == PlayerNo.Player1 ? AIMode.CardPickGraphAlgoEasyBoss : ai;
            var opponentAI = myPlayerNo == PlayerNo.Player1 ? ai : AIMode.Disable;
            var duelParameter = new DuelSceneParameter();

            // Each two-element array holds values per player in the same order as the leaders,
            // with leader1 and the first sample deck first.
            var initialParams = DuelParameterFactory.Create(DuelType.PVE, myPlayerNo,
                      new Leader[] { leader1, leader2 },
                      new int[] { defaultLeaderHP, defaultLeaderHP },
                      new int[] { defaultLeaderHP, defaultLeaderHP },
                      new int[] { 1, 1 },
                      new DeckInfo[] { DB.InitialDeckDataRepository.Get(InitialDeckDataRepository.SampleDeckName1), DB.InitialDeckDataRepository.Get(InitialDeckDataRepository.SampleDeckName2) },
                      new EvtaRel.Duel.AI.AIMode[] { userAI, opponentAI },
                      new EvtaRel.Duel.AI.AIScore[] { DB.AIDataRepository.GetAIScore(userAI), DB.AIDataRepository.GetAIScore(opponentAI) },
                      0, new int[] { 6, 6 }, 2);
            // Initialisation must come before StartDuel.
            DuelFactory.InitDuel(initialParams, duelParameter);
            DuelFactory.StartDuel();

            // Effect preloading runs as a coroutine after the duel has started, so it does not
            // block the start.
            Melvezo.Chore.Execute(PreloadAsync());

            var myPlayerHand = GameSystem.FindModule<MyPlayerHandModule>();
            if (myPlayerHand != null)
            {
                // My deck's cards are turned into name and level pairs for the hand preload, which
                // is followed at once by PreloadEnd.
                List<CardInfo> deckCardInfos = initialParams.GetDeckInfo(initialParams.MyPlayerNo).Cards;
                List<KeyValuePair<string, int>> cardsToBePreloaded = deckCardInfos.Convert(cardInfo => new KeyValuePair<string, int>(((CardInfo)cardInfo).CardName, ((CardInfo)cardInfo).Level)).ToList();
                myPlayerHand.Preload(cardsToBePreloaded);
                myPlayerHand.PreloadEnd();
            }

            var soundModule = GameSystem.FindModule<SoundModule>();
            // Starts the default combat playlist before the battle sound bundle and the leader
            // voices are loaded.
            SoundModule.PlayMainDuelPlaylist(SoundModule.ConvertPlaylistEnum(Playlist.CombatDefault), true);
            soundModule.LoadByBundleName("UsedInDuel", "sounds/prefabs/dynamic/battlecommon");
            List<string> leaderNames = new List<string> { "SpiderManPeterParker", "BlackPantherTChalla" };
            soundModule.PreloadVoices(leaderNames);
        }

        /// <summary>
        /// Makes sure a scene-load module exists. If the sound instance is already present it calls
        /// onLoadComplete at once and stops; otherwise it loads SoundScene, waits for its
        /// LoadCompleted message, registers the sound modules and then calls the callback.
        /// </summary>
        public static IEnumerator LoadSoundScene(Action onLoadComplete)
        {
            var sceneLoadModule = GameSystem.FindModule<MVSceneLoadModule>();
            if (sceneLoadModule == null)
            {
                sceneLoadModule = new MVSceneLoadModule();
                // Registered only when none was found, so an existing module is reused.
                GameSystem.RegisterModule(sceneLoadModule);
            }

            if (DarkTonic.MasterAudio.MasterAudio.SafeInstance)
            {
                onLoadComplete();
                yield break;
            }

            sceneLoadModule.Load("SoundScene");
            yield return WaitFor.Message<MVSceneLoadModule.LoadCompleted>("SoundScene");
            GameSystem.RegisterModule(new SoundSceneController());
            GameSystem.RegisterModule(new SoundModule());
            // Removes empty scenes that remain after the additive load.
            SceneManagerEx.RemoveEmptyScenes();

            onLoadComplete?.Invoke();
        }
    }
}
