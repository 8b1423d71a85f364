/*
 * Lets the player pick Normal, Hard or VeryHard for special missions in a popup. A Show message
 * opens it, records the current difficulty, sets the unlock display, syncs the toggles and
 * refreshes the per-difficulty new marks; a Hide message or a background tap closes it. Choosing a
 * difficulty other than the current one dispatches ChangeDifficulty right away, hands the same
 * action to MVStateModule as a "SelectMode" history entry, plays a click and closes. The popup
 * deactivates itself at the end of Awake, so it stays closed until the first Show.
 */
using System;
using Melvezo;
using ZenviRen;
using UnityEngine;
using UnityEngine.UI;

using ClientMV.Data;
using ClientMV.ReddotIndicator;
using static ClientMV.SpecialMissionMessage;

namespace ClientMV.UI
{
    public class StageDifficultyPopup : BasePopup
    {
        [SceneObject("./Background")]
        BackgroundTrigger bgTrigger;

        [SceneObject("./DifficultySelect")]
        StatusSelector DifficultySelect;

        /// <summary>
        /// NormalButton and NormalSelector sit on the same object: the Toggle handles selection and
        /// the StatusSelector shows the new mark. Hard and VeryHard use the same pairing.
        /// </summary>
        [SceneObject("./DifficultyNormal")]
        Toggle NormalButton;

        [SceneObject("./DifficultyNormal")]
        StatusSelector NormalSelector;

        [SceneObject("./DifficultyHard")]
        Toggle HardButton;

        [SceneObject("./DifficultyHard")]
        StatusSelector HardSelector;

        [SceneObject("./DifficultyHard_Disabled")]
        Toggle HardButton_Disabled;

        [SceneObject("./DifficultyVeryHard")]
        Toggle VeryHardButton;

        [SceneObject("./DifficultyVeryHard")]
        StatusSelector VeryHardSelector;

        [SceneObject("./DifficultyVeryHard_Disabled")]
        Toggle VeryHardButton_Disabled;

        /// <summary>
        /// The difficulty that was current when the popup last opened. Only Initialize sets it, and
        /// every toggle listener compares against it.
        /// </summary>
        private StageDifficulty difficulty;

        protected override void Awake()
        {
            base.Awake();

            // A background tap closes the popup and plays the cancel sound.
            bgTrigger.AddListener(() => Close());
            bgTrigger.AddListener(() => Sound.SoundModule.PlayUISound(Sound.UISound.Cancel, null));

            // ChangeDifficulty is dispatched only when the toggle turns on for a difficulty that
            // isn't already current, so re-selecting the current one never sends it.
            NormalButton.onValueChanged.AddListener((isOn) =>
            {
                // 현재 선택한 것과 다른 메뉴를 선택 했을 경우
                if (isOn && this.difficulty != StageDifficulty.Normal)
                {
                    // The dispatch is wrapped in an action so it can run now and also be handed to
                    // the history entry.
                    System.Action action = () => 
                    {
                        var message = new ChangeDifficulty();
                        message.Difficulty = StageDifficulty.Normal;
                        message.Dispatch();
                    };
                    action();
                    
                    var addHistory = new MVStateModule.AddHistory();
                    addHistory.Name = "SelectMode";
                    addHistory.Action = action;
                    addHistory.Dispatch();

                    Sound.SoundModule.PlayUISound(Sound.UISound.Click, NormalButton);
                    Close();
                }
                // 이미 선택 되어있는 상태에서 다시 누른 경우
                else if (!isOn && this.difficulty == StageDifficulty.Normal)
                {
                    // Turning off the current difficulty's toggle only plays a click and closes,
                    // with no message.
                    Sound.SoundModule.PlayUISound(Sound.UISound.Click, HardButton);
                    Close();
                }   
            });

            // Same pattern as the Normal listener, keyed to Hard.
            HardButton.onValueChanged.AddListener((isOn) => 
            {
                // 현재 선택한 것과 다른 메뉴를 선택 했을 경우
                if (isOn && this.difficulty != StageDifficulty.Hard)
                {
                    System.Action action = () => 
                    {
                        var message = new ChangeDifficulty();
                        message.Difficulty = StageDifficulty.Hard;
                        message.Dispatch();
                    };
                    action();
                    
                    var addHistory = new MVStateModule.AddHistory();
                    addHistory.Name = "SelectMode";
                    addHistory.Action = action;
                    addHistory.Dispatch();

                    Sound.SoundModule.PlayUISound(Sound.UISound.Click, HardButton);
                    Close();
                }
                // 이미 선택 되어있는 상태에서 다시 누른 경우
                else if (!isOn && this.difficulty == StageDifficulty.Hard)
                {
                    Sound.SoundModule.PlayUISound(Sound.UISound.Click, HardButton);
                    Close();
                }
            });


            // Handled like HardButton: turning it on for a different current difficulty still
            // dispatches ChangeDifficulty for Hard.
            HardButton_Disabled.onValueChanged.AddListener((isOn) => 
            {
                // 현재 선택한 것과 다른 메뉴를 선택 했을 경우
                if (isOn && this.difficulty != StageDifficulty.Hard)
                {
                    System.Action action = () => 
                    {
                        var message = new ChangeDifficulty();
                        message.Difficulty = StageDifficulty.Hard;
                        message.Dispatch();
                    };
                    action();
                    
                    var addHistory = new MVStateModule.AddHistory();
                    addHistory.Name = "SelectMode";
                    addHistory.Action = action;
                    addHistory.Dispatch();

                    Sound.SoundModule.PlayUISound(Sound.UISound.Click, HardButton);
                    Close();
                }
                // 이미 선택 되어있는 상태에서 다시 누른 경우
                else if (!isOn && this.difficulty == StageDifficulty.Hard)
                {
                    Sound.SoundModule.PlayUISound(Sound.UISound.Click, HardButton);
                    Close();
                }
            });

            // Same pattern as the Normal listener, keyed to VeryHard.
            VeryHardButton.onValueChanged.AddListener((isOn) => 
            {
                // 현재 선택한 것과 다른 메뉴를 선택 했을 경우
                if (isOn && this.difficulty != StageDifficulty.VeryHard)
                {
                    System.Action action = () => 
                    {
                        var message = new ChangeDifficulty();
                        message.Difficulty = StageDifficulty.VeryHard;
                        message.Dispatch();
                    };
                    action();
                    
                    var addHistory = new MVStateModule.AddHistory();
                    addHistory.Name = "SelectMode";
                    addHistory.Action = action;
                    addHistory.Dispatch();

                    Sound.SoundModule.PlayUISound(Sound.UISound.Click, VeryHardButton);
                    Close();
                }
                // 이미 선택 되어있는 상태에서 다시 누른 경우
                else if (!isOn && this.difficulty == StageDifficulty.VeryHard)
                {
                    Sound.SoundModule.PlayUISound(Sound.UISound.Click, VeryHardButton);
                    Close();
                }
            });

            // Handled like VeryHardButton: turning it on still dispatches ChangeDifficulty for
            // VeryHard.
            VeryHardButton_Disabled.onValueChanged.AddListener((isOn) =>
            {
                // 현재 선택한 것과 다른 메뉴를 선택 했을 경우
                if (isOn && this.difficulty != StageDifficulty.VeryHard)
                {
                    System.Action action = () => 
                    {
                        var message = new ChangeDifficulty();
                        message.Difficulty = StageDifficulty.VeryHard;
                        message.Dispatch();
                    };
                    action();
                    
                    var addHistory = new MVStateModule.AddHistory();
                    addHistory.Name = "SelectMode";
                    addHistory.Action = action;
                    addHistory.Dispatch();

                    Sound.SoundModule.PlayUISound(Sound.UISound.Click, VeryHardButton);
                    Close();
                }
                // 이미 선택 되어있는 상태에서 다시 누른 경우
                else if (!isOn && this.difficulty == StageDifficulty.VeryHard)
                {
                    Sound.SoundModule.PlayUISound(Sound.UISound.Click, VeryHardButton);
                    Close();
                }
            });
            gameObject.SetActive(false);
        }

        [Handler]
        private void OnHandler(StageDifficultyPopup.Show msg)
        {
            Open();
            Initialize(msg);
        }

        [Handler]
        private void OnHandler(StageDifficultyPopup.Hide msg)
        {
            Close();
        }

        private void Initialize(Show msg)
        {
            // difficulty is assigned before the toggles change because setting isOn fires
            // onValueChanged. With the new value already stored, each listener sees either its own
            // difficulty turning on or another one turning off. Neither case dispatches
            // ChangeDifficulty or closes the popup.
            difficulty = msg.Difficulty;

            // The state name is built from the unlock mode, for example "UnlockHardMode" when
            // UnlockMode is Hard.
            DifficultySelect.Set($"Unlock{msg.UnlockMode}Mode");

            var veryHardEnabled = FeatureMatrix.Get("SpecialMissionVeryHard");
            // Any FeatureMatrix value other than Enabled hides both VeryHard toggles.
            if (veryHardEnabled != FeatureOption.Enabled)
            {
                VeryHardButton.SetActive(false);
                VeryHardButton_Disabled.SetActive(false);
            }

            NormalButton.isOn = (this.difficulty == StageDifficulty.Normal);
            HardButton.isOn = (this.difficulty == StageDifficulty.Hard);
            // The enabled and disabled toggles of a difficulty are set to the same value.
            HardButton_Disabled.isOn = (this.difficulty == StageDifficulty.Hard);
            VeryHardButton.isOn = (this.difficulty == StageDifficulty.VeryHard);
            VeryHardButton_Disabled.isOn = (this.difficulty == StageDifficulty.VeryHard);

            UpdateReddot();
        }

        private void UpdateReddot()
        {
            // Each difficulty's selector shows NEW_MARK_ON when CollectionModule reports an
            // unreceived special-mission reward for it, otherwise NEW_MARK_OFF. The _Disabled
            // toggles get no mark.
            var collectionModule = Melvezo.GameSystem.FindModule<CollectionModule>();
            bool hasNotReceivedNormalReddot = collectionModule.HasNotReceivedSpecialMissionReward(StageDifficulty.Normal);
            bool hasNotReceivedHardReddot = collectionModule.HasNotReceivedSpecialMissionReward(StageDifficulty.Hard);
            bool hasNotReceivedVeryHardReddot = collectionModule.HasNotReceivedSpecialMissionReward(StageDifficulty.VeryHard);

            NormalSelector.Set(hasNotReceivedNormalReddot ? 
                ReddotIndicatorModule.NEW_MARK_ON
                : ReddotIndicatorModule.NEW_MARK_OFF);

            HardSelector.Set(hasNotReceivedHardReddot ? 
                ReddotIndicatorModule.NEW_MARK_ON
                : ReddotIndicatorModule.NEW_MARK_OFF);

            VeryHardSelector.Set(hasNotReceivedVeryHardReddot ? 
                ReddotIndicatorModule.NEW_MARK_ON
                : ReddotIndicatorModule.NEW_MARK_OFF);
        }

        public class Show : MessageBase
        {
            /// <summary>
            /// Difficulty is the one shown as selected; UnlockMode picks the DifficultySelect
            /// state.
            /// </summary>
            public StageDifficulty Difficulty;
            public StageDifficulty UnlockMode;
        }

        /// <summary>
        /// Carries no data; receiving it closes the popup.
        /// </summary>
        public class Hide : MessageBase
        {}
    }
}
