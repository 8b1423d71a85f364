/*
 * Runs the new-account screen: it plays a dialogue cutscene (skipped in the PvP tutorial), then
 * shows a popup for choosing a name and avatar and creates the account through LoginModule.
 * Keystrokes are filtered against a per-language input pattern. Submission checks length, a
 * per-language name pattern and the censored-word list before sending NewUserRequest. On success,
 * the popup slides out, the after-registration dialogue plays if it was loaded, and
 * TutorialProceed advances JoinBattleLineModule. Fade messages tween the background while holding
 * a cutscene lock.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ClientMV.Cutscene;
using ClientMV.UI.StateSelector;
using ClientMV;
using ClientMV.Data;
using ClientMV.Sound;
using ClientMV.Localization;
using ZenviRen.Data;
using ZenviRen.Presentation;
using ClientMV.Presentation;
using Melvezo;
using static Melvezo.ToyModule;
using DG.Tweening;
using IxmeZa;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace ZenviRen
{
    class RegistrationSceneModule : Module
    {
        #region SceneComponent

        [SceneObject("Canvas/Background")]
        private Image backgroundImage;

        [SceneObject("Front UI Layer/RegistrationPopup")]
        private GameObject registrationPopup;

        [SceneObject("Front UI Layer/RegistrationPopup/Error Text")]
        private Text errorText;

        [SceneObject("Front UI Layer/RegistrationPopup/NameInputField")]
        private InputField nameInputField;

        [SceneObject("Front UI Layer/RegistrationPopup/AutoButton")]
        private Button autoButton;

        [SceneObject("Front UI Layer/RegistrationPopup/Avatar")]
        private StateSelector_V3 avatarSelector;

        [SceneObject("Front UI Layer/RegistrationPopup/ToggleGroup")]
        private Transform toggleGroup;

        /// <summary>
        /// Filled from the toggle group's children; each toggle's sibling index is its avatar
        /// value.
        /// </summary>
        private List<Toggle> toggleList;

        #endregion

        private const int MIN_NAME_LENGTH = 2;
        private const int MAX_NAME_LENGTH = 12;

        /// <summary>
        /// 동일한 이름 생성 실패 횟수
        /// </summary>
        private int countFailed;

        /// <summary>
        /// Both are read by LoadDialogueText. The after-text stays null when that is not called
        /// (PvP tutorial), which makes RegistrationComplete skip the closing cutscene.
        /// </summary>
        private string jsonStringBeforeRegistration;
        private string jsonStringAfterRegistration;

        private PlayerAvatar selectedAvatar;

        /// <summary>
        /// These are starting values only; Initialize replaces both patterns from
        /// NameRegexDataRepository for the current locale code. nameInputRegex filters each
        /// keystroke, while nameRegex is checked on submit.
        /// </summary>
        private Regex nameRegex = new Regex("^[가-힣|a-z|A-Z|0-9]+(#[A-Z|0-9]+)?$"); // default: KR
        private Regex nameInputRegex = new Regex("^[ㄱ-ㅎ|가-힣|a-z|A-Z|0-9|ㆍᆞᆢ•‥a·﹕]+(#[A-Z|0-9]+)?$");

        public PlayerAvatar SelectedAvatar
        {
            get { return selectedAvatar; }
            private set { selectedAvatar = value; }
        }

        /// <summary>
        /// Holds the last text that passed IsNameInputValid; typed input that fails is reverted to
        /// it. Empty text passes, so clearing the field is always allowed.
        /// </summary>
        private string lastValidName = string.Empty;

        public override void OnRegistered()
        {
            base.OnRegistered();
            Initialize();
        }

        private void Initialize()
        {
            DuelSnapshot.DeleteData();

            // Only logged; initialization continues.
            if (LoginModule.IsLoggedIn)
            {
                Debug.LogError("RegistrationPopup - 이미 로그인 되어 있습니다.");
            }

            // Same upper bound as the submit check, so typed names cannot exceed it and the length
            // error comes from names that are too short.
            nameInputField.characterLimit = MAX_NAME_LENGTH;

            nameInputField.onValueChanged.AddListener(name =>
            {
                if (IsNameInputValid())
                {
                    lastValidName = nameInputField.text;
                }
                else
                {
                    nameInputField.text = lastValidName;
                }
            });

            toggleList = new List<Toggle>(toggleGroup.GetComponentsInChildren<Toggle>());
            foreach (var toggle in toggleList)
            {
                toggle.onValueChanged.AddListener(isOn =>
                {
                    if (isOn)
                    {
                        // Child order must match the PlayerAvatar order: the third toggle gives
                        // (PlayerAvatar)2, and its name selects the avatar preview state.
                        SelectedAvatar = (PlayerAvatar) toggle.transform.GetSiblingIndex();
                        avatarSelector.Set(SelectedAvatar.ToString());
                    }
                });
            }

            var language = DB.LocalizationDataRepository.TargetLanguage.ToLocaleCode();
            var nameRegexData = DB.NameRegexDataRepository.GetData(language);
            this.nameRegex = new Regex(nameRegexData.NameRegex);
            this.nameInputRegex = new Regex(nameRegexData.InputRegex);

            new ReportFunnelMessage
            {
                FunnelInfo = "1-1_ArriveHellicarrier"
            }.Dispatch();

            // In the PvP tutorial, the popup opens at once and no dialogue is loaded.
            if (TutorialModule.IsPvpTutorial)
            {
                ShowPopup();
            }
            else
            {
                LoadDialogueText();

                new PlayCutsceneMessage
                {
                    Type = EvtaRel.CutsceneType.GeneralDialogue,
                    JsonString = jsonStringBeforeRegistration,
                    OnComplete = () =>
                    {
                        new ReportFunnelMessage
                        {
                            FunnelInfo = "Before_Avatar_Select"
                        }.Dispatch();

                        ShowPopup();
                    },
                }.Dispatch();
            }
        }

        private void LoadDialogueText()
        {
            // The file must hold "Before" and "After" keys; a missing key throws
            // KeyNotFoundException from the dictionary indexer.
            var jsonString = BundleResources.LoadEncodedText("Data/Scenario/Stage/Dialogue_Registration");
            var jsonObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);
            this.jsonStringBeforeRegistration = jsonObject["Before"];
            this.jsonStringAfterRegistration = jsonObject["After"];
        }

        /// <summary>
        /// Runs when the HidePopup tween completes. It dispatches TutorialProceed, which advances
        /// the tutorial by one step, either at once or after the after-registration dialogue
        /// finishes.
        /// </summary>
        private void RegistrationComplete()
        {
            if (jsonStringAfterRegistration == null)
            {
                new JoinBattleLineModule.TutorialProceed().Dispatch();
            }
            else
            {
                new PlayCutsceneMessage
                {
                    Type = EvtaRel.CutsceneType.GeneralDialogue,
                    JsonString = jsonStringAfterRegistration,
                    OnComplete = () => { new JoinBattleLineModule.TutorialProceed().Dispatch(); },
                }.Dispatch();
            }

            registrationPopup.SetActive(false);
        }

        /// <summary>
        /// Slides the popup from y -100 to its anchored origin over 0.5 s and hides any stale
        /// error. It selects the first avatar and resets the failure count, so the auto-name button
        /// is offered only after two new failures.
        /// </summary>
        private void ShowPopup()
        {
            registrationPopup.SetActive(true);

            var dTransform = (RectTransform)registrationPopup.transform;
            dTransform.SetPositionY(-100f);
            dTransform.DOAnchoredMove(Vector3.zero, 0.5f);

            errorText.enabled = false;

            toggleList[0].isOn = true;

            countFailed = 0;
        }

        private void HidePopup()
        {
            Sequence seq = DOTween.Sequence();

            // Moves the popup to world Y 100 over 0.5 s; RegistrationComplete is chained to the
            // end of the sequence.
            seq.Append(registrationPopup.transform.DOMoveY(100f, 0.5f));
            seq.OnComplete(RegistrationComplete);
        }

        #region Handler

        [Handler("NameInputField")]
        private void OnNameInputField(MVUIInputModule.MVUIClick msg)
        {
            // Any click on the name field hides the current error.
            if (errorText.enabled)
                errorText.enabled = false;
        }

        /// <summary>
        /// 등록 버튼.
        /// 닉네임 유효성 체크 후 계정 생성 요청
        /// </summary>
        [Handler("SubmitButton")]
        private IEnumerator OnSubmitButton(MVUIInputModule.MVUIClick msg)
        {
            new ReportFunnelMessage
            {
                FunnelInfo = "11_Avatar_Select"
            }.Dispatch();

            SoundModule.PlayUISound(UISound.Click);

            // Checks run in order: length, name pattern, censorship, then the server; the first
            // failure shows its error key and ends the coroutine. Each local failure increments
            // countFailed, and from the second one on the auto-name button appears. For example,
            // submitting "A" twice gives counts 1 and 2, so the button shows on the second try.
            // Server rejections are not counted.
            var name = nameInputField.text;
            var avatar = SelectedAvatar.ToString();

            var length = name.Length;
            // The range is 2 to 12 characters inclusive: "AB" passes and "A" fails.
            var isQualified = MIN_NAME_LENGTH <= length && length <= MAX_NAME_LENGTH;

            if (!isQualified)
            {
                countFailed++;
                if (countFailed > 1)
                {
                    ShowAutoButton();
                }

                errorText.enabled = true;
                errorText.SetTextTranslator("Text/RegistrationScene/Root/RegistrationPopup/Error Text/1");
                yield break;
            }

            if (!IsNameValid())
            {
                countFailed++;
                if (countFailed > 1)
                {
                    ShowAutoButton();
                }

                errorText.enabled = true;
                errorText.SetTextTranslator("Text/RegistrationScene/Root/RegistrationPopup/Error Text/2");
                yield break;
            }
            
            if (IsCensoredName())
            {
                countFailed++;
                if(countFailed > 1)
                {
                    ShowAutoButton();
                }
                errorText.enabled = true;
                errorText.SetTextTranslator("Text/RegistrationScene/Root/RegistrationPopup/Error Text/4");
                yield break;
            }

            var request = new LoginModule.NewUserRequest { UserName = name, ProfileImage = avatar };
            // Suspends the coroutine until the request gets its reply.
            yield return WaitFor.Reply(request);

            if (request.Success)
            {
                HidePopup();

                new ZENMETIXTrackingEvent { eventName = "Username creation" }.Dispatch();

                // A missing user ID is reported as 0.
                var userId = request.UserID ?? 0;
                new SetUserInfo { userID = userId.ToString(), userName = request.UserName, isTutorialEnd = false }.Dispatch();

                new CreateNewAccount().Dispatch();
            }
            else
            {
                var error = request.ErrorText;
                Debug.Log($"신규 계정 생성 실패, name: {name}, reason: {error}");

                // A duplicate name gets its own message (key 3); any other server error uses key
                // 5.
                if (error == "DUPLICATE_NAME")
                {
                    errorText.SetTextTranslator("Text/RegistrationScene/Root/RegistrationPopup/Error Text/3");
                }
                else
                {
                    errorText.SetTextTranslator("Text/RegistrationScene/Root/RegistrationPopup/Error Text/5");
                }

                errorText.enabled = true;
            }
        }

        [Handler("AutoGenerateButton")]
        private void OnAutoGenerateButton(MVUIInputModule.MVUIClick msg)
        {
            // One candidate key is picked once; only the 6-character suffix is redrawn until the
            // censored-word check on the field text passes. Setting the text also runs the input
            // listener registered in Initialize.
            var candidates = DB.NameCandidates.Keys.ToArray();
            var firstPart = candidates[RandomEx.Random.Next(candidates.Length)];

            do
            {
                var randomSuffix = RandomString(6);
                var name = $"{firstPart}{randomSuffix}";
                nameInputField.text = name;
            } while (IsCensoredName());
        }

        public class FadeOutMessage : MessageBase
        {
            public float Duration;
        }

        [Handler]
        void OnHandle(FadeOutMessage msg)
        {
            // Holds the cutscene lock until the background reaches white at 0.2 alpha; Lock and
            // Free must use the same key string.
            CutsceneController.Lock("RegistrationScene.FadeOut");
            var t = backgroundImage.DOColor(Color.white.OverrideAlpha(0.2f), msg.Duration);
            t.onComplete = () => { CutsceneController.Free("RegistrationScene.FadeOut"); };
        }

        public class FadeInMessage : MessageBase
        {
            public float Duration;
        }

        [Handler]
        void OnHandle(FadeInMessage msg)
        {
            // Same lock pattern as the fade out, tweening back to opaque white.
            CutsceneController.Lock("RegistrationScene.FadeIn");
            var t = backgroundImage.DOColor(Color.white, msg.Duration);
            t.onComplete = () => { CutsceneController.Free("RegistrationScene.FadeIn"); };
        }

        #endregion

        #region Helper

        /// <summary>
        /// Draws each character independently from a 32-character set that leaves out I, O, 0 and
        /// 1.
        /// </summary>
        private static string RandomString(int length)
        {
            const string charSet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            return new string(Enumerable.Repeat(charSet, length)
                .Select(s => s[RandomEx.Random.Next(s.Length)])
                .ToArray());
        }

        private bool IsNameValid()
        {
            // This is the submit-time check; newlines are rejected before the pattern is tried.
            if (nameInputField.text.Contains("\n"))
                return false;

            return nameRegex.IsMatch(nameInputField.text);
        }
        
        private bool IsNameInputValid()
        {
            // This is the per-keystroke check; empty text is accepted so the field can be cleared.
            if (string.IsNullOrEmpty(nameInputField.text))
                return true;

            if (nameInputField.text.Contains("\n"))
                return false;

            return nameInputRegex.IsMatch(nameInputField.text);
        }
        
        private bool IsCensoredName()
        {
            return DB.CensoredWordDataRepository.IsCensoredName(nameInputField.text);
        }

        private void ShowAutoButton()
        {
            // Returns early when the button is already visible, so the pop-in does not restart.
            // Otherwise it kills any tween registered under the button's hash code, then scales
            // the button from 0.8 to 1 over 0.2 s with an overshoot ease.
            if (autoButton.GetActiveSelf()) return;

            ActiveTweenPool.Instance.Kill(autoButton.GetHashCode());
            autoButton.SetActive(true);
            autoButton.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            autoButton.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f).SetEase(Ease.OutBack);
        }

        #endregion
    }
}
