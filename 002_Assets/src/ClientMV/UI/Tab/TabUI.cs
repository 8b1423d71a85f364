/*
 * Toggle group that can build its tab buttons from a name list and reports the selected tab index
 * through onValueChange. Awake rebuilds the buttons when forced or when the stored toggles no
 * longer match toggleNames, wires one listener per toggle, and then clears the selection. A
 * listener fires only when its toggle turns on at an index other than currentIndex, so SetIndex
 * can select a tab silently by setting currentIndex first. MuteCount suppresses the toggle sound
 * while the selection is changed from code.
 */
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using System;
using Melvezo;

using Sirenix.OdinInspector;

namespace ClientMV.UI.Tab
{
    public class TabUI : ToggleGroup
    {
        public enum Type
        {
            Number,
            String
        }

        public class TabUIEvent : UnityEvent<int>
        {

        };
        [NonSerialized]
        public TabUIEvent onValueChange = new TabUIEvent();
        const string PREFAB_PATH = "Prefabs/UI/";
        const string PREFAB_NAME_N = "TabMenu_Skyblue40_Number";
        const string PREFAB_NAME_S = "TabMenu_Skyblue40";

        [SerializeField, LabelText("초기화시 강제로 새로 생성")]
        bool isForcedInit;

        [SerializeField, FoldoutGroup("버튼 생성기")]
        Type type;
        [SerializeField, FoldoutGroup("버튼 생성기")]
        List<string> toggleNames = new List<string>();

        /// <summary>
        /// Serialized so the built toggles persist with the object; Count reports its size, and
        /// every index argument must fall within it.
        /// </summary>
        [SerializeField, HideInInspector]
        List<Toggle> toggles = new List<Toggle>();

        public int Count
        {
            get
            {
                return this.toggles.Count;
            }
        }

        private int currentIndex = 0;

        public int MuteCount { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            if (this.isForcedInit || this.toggleNames.Count != this.toggles.Count)
            {
                this.InitToggles();
            }
            this.InitEvent();
            this.ResetIndex();
        }

        /// <summary>
        /// An index of -1 matches no toggle, so the next toggle turned on always raises
        /// onValueChange.
        /// </summary>
        public void ResetIndex()
        {
            this.currentIndex = -1;
            SetAllTogglesOff();
        }

        /// <summary>
        /// With useEvent false, currentIndex is set first, so the listener sees the same index and
        /// returns without raising onValueChange. With useEvent true the event fires, but MuteCount
        /// above zero skips the toggle sound.
        /// </summary>
        public void SetIndex(int index, bool useEvent = false)
        {
            if (!useEvent)
                this.currentIndex = index;

            MuteCount += 1;
            this.toggles[index].GetComponent<Toggle>().isOn = true;
            MuteCount -= 1;
        }

        // 다른 버전의 호출 (animated): 이 탭에는 전환 애니메이션이 없으므로 같은 선택
        public void SetIndex(int index, bool animated, bool useEvent = false)
        {
            SetIndex(index, useEvent);
        }

        public Toggle GetToggleByIndex(int index)
        {
            return this.toggles[index];
        }

        public void SetInteractable(int index, bool interactable)
        {
            this.toggles[index].GetComponent<Toggle>().interactable = interactable;
        }

        public void SetActive(int index, bool isActive)
        {
            this.toggles[index].SetActive(isActive);
        }

        /// <summary>
        /// Existing children are destroyed first, and Type picks the Number or String prefab.
        /// Example: toggleNames ["", "Shop"] builds toggles named with suffixes "_#0" and "_#1",
        /// labelled "1" and "Shop"; only the last one has its line hidden.
        /// </summary>
        void InitToggles()
        {
            this.transform.ClearChildren();
            this.toggles.Clear();
            for (int i = 0; i < this.toggleNames.Count; i++)
            {
                var name = this.toggleNames[i];
                var prefabName = this.type == Type.Number ? PREFAB_NAME_N : PREFAB_NAME_S;
                var prefabPath = PREFAB_PATH + prefabName;
                var toggle = GameObject.Instantiate(BundleResources.Load<Toggle>(prefabPath), this.transform);
                toggle.group = this;
                toggle.name = prefabName + "_#" + i;

                var tabToggle = toggle.GetOrAddComponent<TabToggle>();
                tabToggle.Set(name.Length <= 0 ? (i + 1).ToString() : name, i == this.toggleNames.Count - 1);

                this.toggles.Add(toggle);
            }

            SetAllTogglesOff();
        }

        void InitEvent()
        {
            for (int i = 0; i < this.toggles.Count; i++)
            {
                // Copy of i, so each closure keeps its own index.
                int index = i;
                var toggle = this.toggles[i];
                toggle.onValueChanged.AddListener((value) =>
                {
                    if (!value || index == this.currentIndex)
                        return;

                    this.currentIndex = index;

                    this.onValueChange.Invoke(index);

                    // MuteCount is raised only while SetIndex changes the toggle.
                    if (MuteCount < 1)
                        ClientMV.Sound.SoundModule.PlayToggleSound();
                });
            }
        }
    }
}
