/*
 * Drives one stage icon on the world map, switching between its locked, unlocked and current child
 * objects and lighting or dimming the path lines leading to it. Awake caches the child objects, so
 * Initialize must come after it. Initialize sets the label, gathers the line segments, then calls
 * SetEnable before SetAsCurrent, because SetEnable resets the current look and SetAsCurrent reads
 * the IsEnabled it stores.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Localization;
using IxmeZa;
using TEST_DataMV;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Worldmap
{
    /// <summary>
    /// 스테이지 선택 아이콘
    /// </summary>
    partial class StageMarker : MonoBehaviour
    {
        //
        // Variables
        //

        /// <summary>
        /// 현재 스테이지 점으로 선택된 스테이지인가?
        /// </summary>
        public bool IsEnabled { get; private set; }

        /// <summary>
        /// Holds the stage ID, not the stage number shown on the label.
        /// </summary>
        public int StageNum { get; private set; }

        //
        // Methods
        //

        // 각 아이콘 레퍼런스 초기화
        void Awake()
        {
            // The child objects cached here are toggled by every later Set call.
            currentObj = transform.FindChildByName("Current").gameObject;
            lockedObj = transform.FindChildByName("Locked").gameObject;
            unlockedObj = transform.FindChildByName("Unlocked").gameObject;

            lightObj = transform.FindChildByName("Light").gameObject;
        }

        /// <summary>
        /// 초기화
        /// </summary>
        public void Initialize(bool isOn, bool isCurrent, CampaignStageData data, List<Transform> lineList)
        {
            stageData = data;
            StageNum = data.ID;
            InitNames(data.Number);
            InitLines(lineList);

            // onff 설정 및 set current 셋업
            SetEnable(isOn);
            SetAsCurrent(isCurrent);
        }

        /// <summary>
        /// 레벨 디자인 툴에서 입력한 Stage 이름으로 교체
        /// </summary>
        private void InitNames(int number)
        {
            // 레벨 디자인은 스테이지 넘버로 체크
            if (number > 0)
            {
                currentObj.FindChildByName<Text>("Name").CheckDefaultFont().text = number.ToString();
                lockedObj.FindChildByName<Text>("Name").CheckDefaultFont().text = number.ToString();
                unlockedObj.FindChildByName<Text>("Name").CheckDefaultFont().text = number.ToString();
            }
            else
            {
                currentObj.FindChildByName<Text>("Name").CheckDefaultFont().text = "INTRO";
                lockedObj.FindChildByName<Text>("Name").CheckDefaultFont().text = "INTRO";
                unlockedObj.FindChildByName<Text>("Name").CheckDefaultFont().text = "INTRO";
                
                currentObj.FindChildByName<Text>("Name").fontSize = 24;
                lockedObj.FindChildByName<Text>("Name").fontSize = 24;
                unlockedObj.FindChildByName<Text>("Name").fontSize = 24;
            }
        }

        /// <summary>
        /// 연결선 on off 초기화.
        /// </summary>
        private void InitLines(List<Transform> lineList)
        {
            lineOns = new List<GameObject>();
            lineOffs = new List<GameObject>();

            // Each line contributes a straight segment and a corner to each list, so both lists
            // end up twice as long as lineList.
            foreach (var line in lineList)
            {
                var off = line.FindChildByName("LineHorizontal_Off").gameObject;
                var offCorner = line.FindChildByName("Corner_Off").gameObject;
                
                lineOffs.Add(off);
                lineOffs.Add(offCorner);
                
                var on = line.FindChildByName("LineHorizontal_On").gameObject;
                var onCorner = line.FindChildByName("Corner_On").gameObject;
                lineOns.Add(on);
                lineOns.Add(onCorner);
            }
        }

        public void SetAsCurrent(bool value)
        {
            // With true only light and current show; with false locked or unlocked shows by
            // IsEnabled, e.g. enabled and not current shows unlocked.
            lockedObj.SetActive(!value && !IsEnabled);
            unlockedObj.SetActive(!value && IsEnabled);
            lightObj.SetActive(value);
            currentObj.SetActive(value);
        }

        /// <summary>
        /// 스테이지 on off 설정
        /// </summary>
        public void SetEnable(bool value)
        {
            // Also turns off light and current, so SetAsCurrent must be called afterwards to mark
            // the current stage.
            IsEnabled = value;
            lockedObj.SetActive(!value);
            unlockedObj.SetActive(value);
            lightObj.SetActive(false);
            currentObj.SetActive(false);

            // 스테이지에서 지나온 길은 밝은 선이 밝아지도록 연결선 켜줌
            foreach (var line in lineOns)
            {
                // All on lines follow value together and all off lines show the opposite, so
                // exactly one set of each line is visible.
                line.SetActive(value);
            }

            // 지나오지 않은 길은 어두운 선을 킴
            foreach (var line in lineOffs)
            {
                line.SetActive(!value);
            }
        }

        public int GetStageID()
        {
            // Same value as StageNum, read from the stored stage data.
            return stageData.ID;
        }
    }
}
