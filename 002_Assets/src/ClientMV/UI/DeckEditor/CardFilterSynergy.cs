/*
 * Drives the synergy part of the deck editor filter: one toggle per synergy entry, a no-synergy
 * toggle, and a select-type toggle that switches them all. The filter is stored as a
 * slash-separated string of toggle names, with SYNERGY_ALL and SYNERGY_NONE standing for all or
 * none. Every change made in code sets isStopOnValueChanged first, so the handlers that keep the
 * select-type toggle and the item toggles in step do not set each other off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static ClientMV.Data.DB;
using ClientMV.Sound;
using EvtaRel.Data;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ClientMV.UI.DeckEditor
{
    public class CardFilterSynergy : CardFilterGroup
    {
        [SceneObject("./ToggleItem_Sample")]
        private Toggle toggleItemSample;

        [SceneObject("./No_Synergy")]
        private Toggle noSynergyToggle;

        [SceneObject("./ToggleGroup")]
        private ToggleGroup toggleGroup;

        [SceneObject("./ToggleSelectType")]
        private Toggle toggleSelectType;

        public override FilterType FilterType => FilterType.Synergy;
        private bool isStopOnValueChanged;

        /// <summary>
        /// True when no toggle in toggleList is off, which also holds for an empty list.
        /// </summary>
        public override bool IsAllOn => toggleList.FindAll((x) => { return !x.isOn; }).Count == 0; 

        protected override void Awake()
        {
            base.Awake();
            // The select-type and sample toggles are removed so that all-on checks, filter strings
            // and bulk changes cover only the item toggles.
            toggleList.Remove(toggleSelectType);
            toggleList.Remove(toggleItemSample);
            toggleItemSample.SetActive(false);

            toggleSelectType.onValueChanged.RemoveAllListeners();
            toggleSelectType.onValueChanged.AddListener(OnValueChangedSelectType);
        }

        protected override void CreateToggles()
        {
            // Toggle names are the keys written to and read from the filter string, so this one is
            // saved as NO_SYNERGY.
            noSynergyToggle.gameObject.name = "NO_SYNERGY";
            noSynergyToggle.onValueChanged.AddListener(OnValueChangedAbility);
            foreach (SynergyData data in SynergyDataRepository.SynergyDataTable.Values)
            {
                var sprite = BundleResources.Load<Sprite>(data.Emblem);
                var obj = Toggle.Instantiate(toggleItemSample, toggleGroup.transform);
                obj.SetActive(true);
                obj.gameObject.name = data.Name;
                obj.transform.FindChildByName<Image>("Icon_Type").sprite = sprite;
                obj.onValueChanged.AddListener(OnValueChangedAbility);
            }
        }

        public override void Initialize()
        {
            isStopOnValueChanged = true;
            toggleList.ForEach((x) => { x.isOn = true; });
            toggleSelectType.isOn = true;
            isStopOnValueChanged = false;
        }

        public string GetFilter_Synergy()
        {
            StringBuilder sb = new StringBuilder();
            int cnt = 0;
            for (int i = 0; i < toggleList.Count; i++)
            {
                var item = toggleList[i];
                if (item.isOn)
                {
                    sb.Append(item.gameObject.name);
                    sb.Append("/");
                    ++cnt;
                }
            }

            // All-on is tested first, so an empty toggleList also gives SYNERGY_ALL. Example: of
            // three toggles only the one named A is on, so cnt is 1 and the result is "A/".
            if (cnt == toggleList.Count)
            {
                return "SYNERGY_ALL";
            }
            else if (cnt == 0)
            {
                return "SYNERGY_NONE";
            }
            else
            {
                return sb.ToString();
            }
        }

        public void SetFilter_Synergy(string filter)
        {
            if (filter.IsNullOrEmpty())
            {
                filter = "SYNERGY_ALL";
            }

            // Example: "A/" splits into "A" and an empty piece, so only the toggle named A turns
            // on; a string such as SYNERGY_NONE that names no toggle turns every toggle off.
            var splitedFilter = filter.Split('/');

            bool isAll = splitedFilter.Contains("SYNERGY_ALL");
            isStopOnValueChanged = true;
            for (int i = 0; i < toggleList.Count; i++)
            {
                var item = toggleList[i];
                toggleList[i].isOn = splitedFilter.Contains(item.gameObject.name) || isAll;
            }
            toggleSelectType.isOn = IsAllOn;
            isStopOnValueChanged = false;
        }

        private void OnValueChangedSelectType(bool value)
        {
            if (isStopOnValueChanged == true) return;

            SoundModule.PlayUISound(UISound.Click, null);
            // One click sound plays for the select-type toggle, then MuteSound is held true during
            // the bulk change.
            MuteSound = true;
            isStopOnValueChanged = true;

            if (value)
            {
                toggleList.ForEach((x) => { x.isOn = true; });
            }
            else
            {
                toggleList.ForEach((x) => { x.isOn = false; });
                // Turning the select-type toggle off still leaves the first toggle in toggleList
                // on, so this path needs at least one toggle in the list.
                toggleList[0].isOn = true;
            }

            isStopOnValueChanged = false;
            MuteSound = false;
        }

        private void OnValueChangedAbility(bool value)
        {
            if (isStopOnValueChanged == true) return;

            isStopOnValueChanged = true;
            // Keeps the select-type toggle showing whether every item is on; the guard stops its
            // own handler from then switching all the items.
            toggleSelectType.isOn = IsAllOn;
            isStopOnValueChanged = false;
        }
    }
}
