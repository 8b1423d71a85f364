/*
 * Drives the roguelike map screen. For the current page it clones one button per event cut from
 * hidden templates, shows the page number, HP and power-ups, and opens the deck revision popup
 * when the previous page's duel left a reward. Clicking a button selects that cut and opens a
 * dialogue whose confirm processes it. Rest, deck revision and power-up cuts then move the module
 * to the next page and rebuild the screen through Initialize, while duel cuts only process. The
 * StartDuel message processes the current page's first duel without any button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using EvtaRel.Data;
using ClientMV.Localization;
using ClientMV.UI.Modal;

namespace ClientMV.Roguelike
{
    using static ClientMV.Data.DB;
    public class RoguelikeSceneMain : MonoBehaviour
    {
        [Injection]
        private RoguelikeModule module;
        [SceneObject("./NodeButtonContainer")]
        private Transform cutButtonContainer;
        [SceneObject("./FloorNumberText")]
        private Text pageNumberText;
        [SceneObject("./StatusContainer/HpText")]
        private Text hpText;
        [SceneObject("./StatusContainer/PowerUpText")]
        private Text powerUpText;


        /// <summary>
        /// Templates are keyed by child object name, such as RestEventNodeButton, and are filled
        /// from the container's children in Awake.
        /// </summary>
        private Dictionary<string, Transform> cutButtonTemplates = new Dictionary<string, Transform>();


        // 처음 덱을 고른 뒤: 지금 쪽의 대전을 시작합니다
        public class StartDuel : MessageBase
        {
        }

        [Handler]
        private void OnHandle(StartDuel msg)
        {
            // Selects and processes the first duel cut on the current page; if the page has none,
            // nothing happens.
            var page = module.GetCurrentEventPage();
            foreach (var cut in page)
            {
                if (cut is DuelEventCut)
                {
                    page.SelectEventNode(cut);
                    cut.Process(module);
                    return;
                }
            }
        }


        private void Awake()
        {
            GameSystem.RegisterObject(this);

            // Every child present at Awake becomes a template and is hidden, so only clones show.
            // Initialize relies on the templates being the first children.
            cutButtonTemplates = new Dictionary<string, Transform>();
            for (int i = 0; i < cutButtonContainer.childCount; i++)
            {
                Transform child = cutButtonContainer.GetChild(i);
                cutButtonTemplates.Add(child.name, child);
                child.SetActive(false);
            }



            Initialize();
        }

        private void OnDestroy()
        {
            if (GameSystem.IsInitialized)
            {
                GameSystem.UnregisterObject(this);
            }
        }


        public void Initialize()
        {
            // Clones are appended after the templates, so every child from index
            // cutButtonTemplates.Count onward belongs to the previous page and is destroyed.
            for (int i = cutButtonTemplates.Count; i < cutButtonContainer.childCount; i++)
            {
                var child = cutButtonContainer.GetChild(i);
                Destroy(child.gameObject);
            }


            bool isRevisable = module.UserStatus.IsRevisable();
            bool isRecoverable = module.UserStatus.IsRecoverable();

            var page = module.GetCurrentEventPage();
            foreach (var cut in page)
            {
                // The template is chosen by cut type, so an Unknown cut uses
                // UnknownEventNodeButton whatever it hides; a type with no template makes the
                // dictionary lookup throw.
                string name = cut.Type + "EventNodeButton";
                Button prefab = cutButtonTemplates[name].GetComponent<Button>();
                var button = Instantiate(prefab, cutButtonContainer);
                // The click action runs first, then the cut is marked as selected, which
                // FindLastEventCut reads later. For an Unknown cut, the wrapper is selected rather
                // than the hidden cut.
                button.onClick.AddListener(GetOnClickAction(cut).Invoke);
                button.onClick.AddListener(() => { page.SelectEventNode(cut); });

                Text text = button.GetComponentInChildren<Text>();
                text.CheckDefaultFont().text = GetButtonText(cut);

                button.SetActive(true);

                // Buttons stay visible but disabled: deck revision while a PowerUp_C1 is held, and
                // rest while a PowerUp_D is held.
                if (!isRevisable && cut.Type == RoguelikeEventType.ReviseDeck)
                {
                    button.interactable = false;
                }
                else if (!isRecoverable && cut.Type == RoguelikeEventType.Rest)
                {
                    button.interactable = false;
                }
            }


            pageNumberText.CheckDefaultFont().text = string.Format("#{0}", page.Number);
            hpText.CheckDefaultFont().text = string.Format("{0}/{1}", module.UserStatus.Hp, module.UserStatus.MaxHp);
            powerUpText.CheckDefaultFont().text = module.UserStatus.GetPowerUpListString();

            // Only a duel picked on the previous page with HasReward triggers the reward popup,
            // and only when deck revision is allowed.
            DuelEventCut lastDuelCut = module.FindLastEventCut() as DuelEventCut;
            if (lastDuelCut != null && lastDuelCut.HasReward)
            {
                if (isRevisable)
                {
                    var message = new ReviseDeckPopup.OpenMessage();
                    message.IsDuelReward = true;
                    message.DelayedDispatch(0.0f, null);
                }
            }
        }

        private Action GetOnClickAction(EventCut eventCut)
        {
            // Duel cuts only process on confirm and do not advance the page here; rest and deck
            // revision advance and rebuild right after processing.
            Action onConfirmAction;
            switch (eventCut.Type)
            {
                case RoguelikeEventType.DuelNormal:
                case RoguelikeEventType.DuelMinorBoss:
                case RoguelikeEventType.DuelMainBoss:
                case RoguelikeEventType.DuelAvoidable:
                    onConfirmAction = () =>
                    {
                        eventCut.Process(module);
                    };
                    break;
                case RoguelikeEventType.ReviseDeck:
                    onConfirmAction = () =>
                    {
                        eventCut.Process(module);
                        module.SetupNextEventPage();
                        Initialize();
                    };
                    break;
                case RoguelikeEventType.Rest:
                    onConfirmAction = () =>
                    {
                        eventCut.Process(module);
                        module.SetupNextEventPage();
                        Initialize();
                    };
                    break;
                // Recursing with the hidden cut means the dialogue text and confirm action come
                // from the real event, so the event is revealed on click.
                case RoguelikeEventType.Unknown:
                    {
                        UnknownEventCut unknown = (UnknownEventCut)eventCut;
                        return GetOnClickAction(unknown.ActualEventCut);
                    }
                // Power-ups skip the shared dialogue below. Taking and discarding both advance to
                // the next page, but only taking processes the cut.
                case RoguelikeEventType.PowerUp:
                    return () =>
                    {
                        var powerUpCut = (PowerUpEventCut)eventCut;
                        var powerUp = powerUpCut.PowerUp;
                        var openMessage = new ModalModule.OpenDialogueMessage();
                        openMessage.Description = string.Format(
                            "파워업 {0}을 발견했다.\n{1}",
                            powerUp.PowerUpID,
                            powerUp.Description);
                        openMessage.ConfirmText = "얻기";
                        openMessage.OnConfirmAction = () =>
                        {
                            // 파워업 반영 시키기
                            eventCut.Process(module);
                            module.SetupNextEventPage();
                            Initialize();
                        };
                        openMessage.CancelText = "버리기";
                        openMessage.OnCancelAction = () =>
                        {
                            module.SetupNextEventPage();
                            Initialize();
                        };
                        openMessage.Dispatch(null);
                    };
                default:
                    // Every cut type placed on a page must be handled above, because Initialize
                    // calls this while building the buttons and would throw.
                    throw new InvalidOperationException();
            }

            // Shared confirm dialogue for duels, rest and deck revision, using the button text as
            // its description.
            return () =>
            {
                var openMessage = new ModalModule.OpenDialogueMessage();
                openMessage.Description = GetButtonText(eventCut);
                openMessage.ConfirmText = "확인";
                openMessage.OnConfirmAction = onConfirmAction;
                openMessage.Dispatch(null);
            };
        }

        private string GetButtonText(EventCut eventCut)
        {
            switch (eventCut.Type)
            {
                case RoguelikeEventType.DuelNormal:
                case RoguelikeEventType.DuelMinorBoss:
                case RoguelikeEventType.DuelMainBoss:
                    {
                        DuelEventCut duel = (DuelEventCut)eventCut;
                        // The opponent's name comes from the stage's leader card alias, translated
                        // through localization data.
                        CardData leaderCardData = CardDataRepository.GetCardData(duel.StageData.OpponentLeader);
                        string leaderName = LocalizationDataRepository.TranslateText(leaderCardData.currentAliasKey);
                        return string.Format("전투!\n{0}", leaderName);
                    }
                case RoguelikeEventType.DuelAvoidable:
                    {
                        DuelEventCut duel = (DuelEventCut)eventCut;
                        CardData leaderCardData = CardDataRepository.GetCardData(duel.StageData.OpponentLeader);
                        string leaderName = LocalizationDataRepository.TranslateText(leaderCardData.currentAliasKey);
                        return string.Format("(미구현)\n특별 보상 전투\n{0}", leaderName);
                    }
                case RoguelikeEventType.Rest:
                    return string.Format("휴식\n체력+{0}", RoguelikeModule.REST_HP_RECOVERY_AMOUNT);
                case RoguelikeEventType.Unknown:
                    // Unknown cuts show placeholder text, so the hidden event stays concealed
                    // until clicked.
                    return "??\n??";
                case RoguelikeEventType.ReviseDeck:
                    return "카드\n획득";
                default:
                    // Power-up buttons fall through to here and show the enum name.
                    return eventCut.Type.ToString();
            }
        }
    }
}
