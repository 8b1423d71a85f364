/*
 * Season filter built at run time. CreateToggles clones a hidden sample toggle once per season and
 * labels it, and a separate select-type toggle acts as a master switch for every season toggle.
 * Awake removes the sample and the master from toggleList, so bit i of the mask is the i-th
 * created season toggle, then rewires the master to OnValueChangedSelectType. The
 * isStopOnValueChanged flag is shared by the master handler and the season handler, so changes one
 * makes to the other do not echo back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.DeckEditor;
using ClientMV.Protocol;
using CollectionData = ClientMV.Data.CollectionData;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.DeckEditor
{
    public class CardFilterSeason : CardFilterGroup
    {
        [SceneObject("./ToggleItem_Sample")]
        Toggle toggleItemSample;
        
        [SceneObject("./ToggleGroup")]
        ToggleGroup toggleGroup;

        [SceneObject("./ToggleSelectType")]
        Toggle toggleSelectType;

        /// <summary>
        /// Label key appended once for each queried season name that matched no collection entry.
        /// </summary>
        const string devKey = "Text/_workbench_dev00001_3/Canvas/Text/50FF8071";


        public override FilterType FilterType => FilterType.Season;

        bool isStopOnValueChanged = false;

        /// <summary>
        /// True when no season toggle is off, including when there are none.
        /// </summary>
        public override bool IsAllOn => this.toggleList.FindAll(x => x.isOn == false).Count == 0;

        protected override void Awake()
        {
            base.Awake();

            // The master and sample toggles are dropped from the list, so bit indices count only
            // the created season toggles.
            this.toggleList.Remove(this.toggleSelectType);
            this.toggleList.Remove(this.toggleItemSample);
            
            this.toggleItemSample.SetActive(false);
            // Any listeners added at run time, such as those from base Awake, are cleared, so the
            // master reacts only through OnValueChangedSelectType.
            this.toggleSelectType.onValueChanged.RemoveAllListeners();
            this.toggleSelectType.onValueChanged.AddListener(this.OnValueChangedSelectType);
        }

        protected override void CreateToggles()
        {
            List<string> seasonNameList = new List<string>();

            // Candidate seasons are the collection repository entries of type SeasonCard.
            List<CollectionData> seasonDataList = DB.CollectionDataRepository.CollectionDictionary.Values.Where(x => x.Type == CollectionType.SeasonCard).ToList();
            
            DeckEditorSceneModule.GetSeasonList seasonListQuery = new DeckEditorSceneModule.GetSeasonList();
            // When the season list query succeeds, its order decides the toggle order. Names
            // without a collection entry are skipped, and devKey labels are appended at the end to
            // keep the count equal to the query result. Example: three queried names with one
            // unknown give two display keys followed by one devKey. Otherwise every SeasonCard
            // entry is used, in the order the dictionary yields them.
            if (seasonListQuery.Query())
            {
                foreach (string seasonName in seasonListQuery.SeasonList)
                {
                    CollectionData season = seasonDataList.Find(data => data.Name == seasonName);
                    if (season != null)
                    {
                        seasonNameList.Add(season.DisplayNameKey);
                    }
                }
                
                int diff = seasonListQuery.SeasonList.Count - seasonNameList.Count;
                for (int i = 0; i < diff; i++)
                {
                    seasonNameList.Add(devKey);
                }
            }
            else
            {
                seasonNameList.AddRange(seasonDataList.Select(x => x.DisplayNameKey));
            }
            
            foreach (string n in seasonNameList)
            {
                // Clones are parented under the toggle group, so the base Awake child search picks
                // them up.
                Toggle item = Instantiate(this.toggleItemSample, this.toggleGroup.transform);
                item.SetActive(true);
                item.onValueChanged.AddListener(this.OnValueChangedAbility);

                // A key with no localization entry is shown as the raw key.
                if (DB.LocalizationDataRepository.Contains(n) == true)
                {
                    string dispayText = DB.LocalizationDataRepository.TranslateText(n);
                    item.transform.FindChildByName<Text>("Text_Type").text = dispayText;
                }
                else
                {
                    item.transform.FindChildByName<Text>("Text_Type").text = n;
                }
            }
        }

        public override void Initialize()
        {
            // The guard stops the season handlers from rewriting the master while every toggle is
            // being switched on.
            this.isStopOnValueChanged = true;
            this.toggleList.ForEach(x => x.isOn = true);
            this.toggleSelectType.isOn = true;
            this.isStopOnValueChanged = false;
        }
        
        public override int GetFilter()
        {
            int filter = 0;

            for (int i = 0; i < this.toggleList.Count; i++)
            {
                if (this.toggleList[i].isOn == true)
                {
                    filter |= (1 << i);
                }
            }

            return filter;
        }
        
        public override void SetFilter(int filter)
        {
            if (filter == 0)
            {
                return;
            }
            
            this.isStopOnValueChanged = true;
            for (int i = 0; i < this.toggleList.Count; i++)
            {
                // Same two-pass order as the base class, with the guard raised so the master is
                // not resynced after each toggle.
                this.toggleList[i].isOn |= (filter & (1 << i)) > 0;
            }

            for (int i = 0; i < this.toggleList.Count; i++)
            {
                this.toggleList[i].isOn &= (filter & (1 << i)) > 0;
            }

            // The master mirrors whether every season is on once the mask has been applied.
            this.toggleSelectType.isOn = this.IsAllOn;
            this.isStopOnValueChanged = false;
        }

        void OnValueChangedSelectType(bool value)
        {
            if (this.isStopOnValueChanged == true)
            {
                return;
            }
            
            Sound.SoundModule.PlayUISound(Sound.UISound.Click);
            // MuteSound silences the per-toggle sounds during the bulk change; only the single
            // click above plays.
            this.MuteSound = true;
            this.isStopOnValueChanged = true;
            
            if (value == true)
            {
                this.toggleList.ForEach(x=>x.isOn = true);
            }
            else
            {
                // Turning the master off leaves only the first season on rather than none.
                this.toggleList.ForEach(x=>x.isOn = false);
                this.toggleList[0].isOn = true;
            }

            this.isStopOnValueChanged = false;
            this.MuteSound = false;

        }
        
        void OnValueChangedAbility(bool value)
        {
            if (this.isStopOnValueChanged == true)
            {
                return;
            }
            
            this.isStopOnValueChanged = true;
            // Any season change resyncs the master to IsAllOn, guarded so the master's own handler
            // does not react.
            this.toggleSelectType.isOn = this.IsAllOn;
            this.isStopOnValueChanged = false;
        }
    }
}
