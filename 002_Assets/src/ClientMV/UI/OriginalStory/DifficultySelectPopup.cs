/*
 * Builds one button per Difficulty enum value from a single template and shows them as a popup.
 * Awake labels each button with its enum name and keeps its Button and StatusSelector in two lists
 * that share the same index. A ShowDifficultySelectPopup message opens the popup, enables buttons
 * up to the opened difficulty and marks the current one. A click dispatches DifficultySelect only
 * when the choice differs from the difficulty stored at show time, then hides the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Melvezo;
using UnityEngine.UI;
using UnityEngine.Events;
using IxmeZa;
using ClientMV.Sound;

namespace ClientMV.UI.OriginalStory {
    public class DifficultySelectPopup : MVUIPartBehaviour {
        // #region Scene Objects

        [SceneObject("./Background")]
        BackgroundTrigger bgTrigger;
        [SceneObject("./Content")]
        Transform content;
        [SceneObject("./Button")]
        GameObject buttonSample;

        // #endregion Scene Objects


        // #region Local Values
        
        List<StatusSelector> selectorList;
        List<Button> buttonList;
        Difficulty difficulty;
        // #endregion Local Values

        

        // #region MonoBehaviour
        protected override void Awake() {
            base.Awake();

            this.bgTrigger.AddListener(this.ClosePopup);
            this.bgTrigger.AddListener(() => SoundModule.PlayUISound(UISound.Cancel, this.bgTrigger.gameObject));

            // 난이도 정보를 만든다.
            selectorList = new List<StatusSelector>();
            buttonList = new List<Button>();
            
            // The loop index is cast straight to Difficulty, so the enum values must run 0, 1, 2…
            // without gaps.
            for (int i = 0; i < Enum.GetValues(typeof(Difficulty)).Length; i++) {
                // Index 0 reuses the template itself; every other button is a clone placed under
                // content.
                GameObject button = (i == 0) ? 
                        this.buttonSample : GameObject.Instantiate<GameObject>(this.buttonSample, this.content);
                button.GetComponentInChildren<Text>().text = ((Difficulty)i).ToString();

                button.GetComponent<Button>().onClick.AddListener(
                    () => {
                        // The difficulty is read from the button's sibling position at click time,
                        // not from i, so the mapping holds only while each button's sibling index
                        // equals its loop index.
                        Difficulty difficulty = (Difficulty)button.transform.GetSiblingIndex();

                        if (difficulty != this.difficulty) {
                            OriginalStoryMessage.DifficultySelect msg = new OriginalStoryMessage.DifficultySelect();
                            msg.Difficulty = difficulty;
                            msg.Dispatch();
                        }

                        this.ClosePopup();
                        SoundModule.PlayUISound(UISound.Click, button.gameObject);
                    }
                );

                buttonList.Add(button.GetComponent<Button>());
                selectorList.Add(button.GetComponent<StatusSelector>());
            }

            this.selectorList[this.selectorList.Count - 1].SetStatus("Last");

            // The popup stays hidden after setup until OnShowPopup activates it.
            this.ClosePopup();
        }
        // #endregion MonoBehaviour


        // #region Message Handler
        [Melvezo.Handler]
        void OnShowPopup(OriginalStoryMessage.ShowDifficultySelectPopup msg) {
            base.gameObject.SetActive(true);
            this.difficulty = msg.CurrentDiff;

            for (int i = 0; i < this.selectorList.Count; i++) {
                // For example, OpenedDiff cast to 1 enables buttons 0 and 1; higher buttons are
                // only disabled, and their StatusSelector keeps whatever status it last had.
                if (i <= (int)msg.OpenedDiff) {
                    this.buttonList[i].interactable = true;
                    this.selectorList[i].SetStatus(((int)this.difficulty == i) ? "Selected" : "UnSelected");
                } else {
                    this.buttonList[i].interactable = false; 
                }
                    
            }
        }
        // #endregion Message Handler

        
        void ClosePopup() {
            base.gameObject.SetActive(false);
        }
    }
}
