/*
 * Ability-tag filter group. It creates one toggle per AbilityTag with a localized label and
 * encodes which toggles are on as a bit mask, with bit i for the i-th toggle in toggleList. A
 * separate select-type toggle switches all ability toggles on or off and mirrors whether all are
 * on. The isStopOnValueChanged flag is raised around every change made from code, so the two
 * listeners do not react to each other's updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Sound;
using Melvezo;

namespace ClientMV.UI.DeckEditor
{
    public class CardFilterAbility : CardFilterGroup
    {
        [Melvezo.SceneObject("./ToggleItem_Sample")]
        private Toggle toggleItemSample;
        [Melvezo.SceneObject("./ToggleGroup")]
        private ToggleGroup toggleGroup;
        [Melvezo.SceneObject("./ToggleSelectType")]
        private Toggle toggleSelectType;

        private bool isStopOnValueChanged = false;

        public override FilterType FilterType => FilterType.Ability;
        /// <summary>
        /// True only when no toggle in toggleList is off, which also holds for an empty list.
        /// </summary>
        public override bool IsAllOn => toggleList.FindAll(x => !x.isOn).Count == 0;

        /// <summary>
        /// Every AbilityTag value needs an entry here, because CreateToggles reads each one through
        /// the indexer, which throws on a missing key.
        /// </summary>
        private Dictionary<EvtaRel.Data.AbilityTag, string> localizedByAbility = new Dictionary<EvtaRel.Data.AbilityTag, string>()
        {
            {EvtaRel.Data.AbilityTag.None, "AbilityTag/None"},
            {EvtaRel.Data.AbilityTag.AttackOnEntered, "AbilityTag/AttackOnEntered"},
            {EvtaRel.Data.AbilityTag.MultiAttackOnEntered, "AbilityTag/MultiAttackOnEntered"},
            {EvtaRel.Data.AbilityTag.AttackOnTurnEnded, "AbilityTag/AttackOnTurnEnded"},
            {EvtaRel.Data.AbilityTag.AbilityOnTurnEnded, "AbilityTag/AbilityOnTurnEnded"},
            {EvtaRel.Data.AbilityTag.DenialOnEntered, "AbilityTag/DenialOnEntered"},
            {EvtaRel.Data.AbilityTag.MultiDenialOnEntered, "AbilityTag/MultiDenialOnEntered"},
            {EvtaRel.Data.AbilityTag.Etc, "AbilityTag/Etc"},
            {EvtaRel.Data.AbilityTag.AttackOnKnockOut, "AbilityTag/AttackOnKnockOut"},
            {EvtaRel.Data.AbilityTag.AbilityOnKnockOut, "AbilityTag/AbilityOnKnockOut"},
            {EvtaRel.Data.AbilityTag.EnhanceCharacter, "AbilityTag/EnhanceCharacter"},
            {EvtaRel.Data.AbilityTag.CallReinforcement, "AbilityTag/CallReinforcement"},
            {EvtaRel.Data.AbilityTag.Transform, "AbilityTag/Transform"},
        };

        protected override void Awake()
        {
            base.Awake();
            // Removes the select-type toggle and the template from toggleList, so neither counts
            // in the mask or in IsAllOn.
            toggleList.Remove(toggleSelectType);
            toggleList.Remove(toggleItemSample);
            toggleItemSample.SetActive(false);

            // RemoveAllListeners drops any handler added to this toggle earlier, leaving only the
            // select-type handler.
            toggleSelectType.onValueChanged.RemoveAllListeners();
            toggleSelectType.onValueChanged.AddListener(OnValueChangedSelectType);
        }

        protected override void CreateToggles()
        {
            IEnumerable<EvtaRel.Data.AbilityTag> abilityTags = Enum.GetValues(typeof(EvtaRel.Data.AbilityTag)).Cast<EvtaRel.Data.AbilityTag>();
            foreach (var abilityTag in abilityTags)
            {
                Toggle toggle = Instantiate(toggleItemSample, toggleGroup.transform);
                toggle.SetActive(true);
                toggle.onValueChanged.AddListener(OnValueChangedAbility);

                // When no translation exists, the raw key is shown as the label.
                string localizedKey = localizedByAbility[abilityTag];
                if (Data.DB.LocalizationDataRepository.Contains(localizedKey))
                {
                    toggle.transform.FindChildByName<Text>("Text_Type").text = Data.DB.LocalizationDataRepository.TranslateText(localizedKey);
                }
                else
                {
                    toggle.transform.FindChildByName<Text>("Text_Type").text = localizedKey;
                }
            }
        }

        public override void Initialize()
        {
            // All toggles are switched on with the flag raised, so neither listener reacts to
            // these changes.
            isStopOnValueChanged = true;
            toggleList.ForEach(x => x.isOn = true);
            toggleSelectType.isOn = true;
            isStopOnValueChanged = false;
        }

        public override int GetFilter()
        {
            // For example, toggles 0 and 2 on with toggle 1 off give 1 | 4 = 5.
            int result = 0;
            for (int i = 0; i < toggleList.Count; i++)
            {
                if (toggleList[i].isOn)
                    result |= 1 << i;
            }
            
            return result;
        }

        public override void SetFilter(int filter)
        {
            // A zero mask is ignored and leaves the toggles unchanged rather than turning them all
            // off.
            if (filter == 0)
                return;

            isStopOnValueChanged = true;
            // The first pass switches on each toggle whose bit is set, and the second switches off
            // each toggle whose bit is clear, so every toggle ends equal to its bit. With filter
            // 5, toggles 0 and 2 end on and all others off.
            for (int i = 0; i < toggleList.Count; i++)
            {
                toggleList[i].isOn |= (filter & (1 << i)) > 0;
            }

            for (int i = 0; i < toggleList.Count; i++)
            {
                toggleList[i].isOn &= (filter & (1 << i)) > 0;
            }
            
            toggleSelectType.isOn = IsAllOn;
            isStopOnValueChanged = false;
        }

        private void OnValueChangedSelectType(bool value)
        {
            if (isStopOnValueChanged)
                return;
            
            SoundModule.PlayUISound(UISound.Click);
            
            // MuteSound is held during the bulk change, so sound handling that checks it stays
            // quiet after the single click sound above.
            MuteSound = true;
            isStopOnValueChanged = true;
            if (value)
            {
                toggleList.ForEach(x => x.isOn = true);
            }
            else
            {
                toggleList.ForEach(x => x.isOn = false);
                // Turning everything off still leaves the first toggle on, so the mask never
                // becomes empty through this path.
                toggleList[0].isOn = true;
            }
            isStopOnValueChanged = false;
            MuteSound = false;
        }

        private void OnValueChangedAbility(bool value)
        {
            if (isStopOnValueChanged)
                return;
            
            isStopOnValueChanged = true;
            // Any single ability change only re-syncs the select-type toggle to whether all
            // toggles are on.
            toggleSelectType.isOn = IsAllOn;
            isStopOnValueChanged = false;
        }
    }
}
