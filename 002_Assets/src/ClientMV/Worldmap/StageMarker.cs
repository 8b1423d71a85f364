/*
 * Shows a stage node as locked, unlocked, or current with a light, and switches its connecting
 * line pieces between their On and Off variants. Awake caches four named children, so Initialize
 * must run after Awake. Initialize stores the stage data, writes the label, collects the line
 * pieces, then applies SetEnable before SetAsCurrent. That order matters because SetEnable hides
 * the current and light objects, so SetAsCurrent has to come second to show them.
 */
using ClientMV.Localization;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Worldmap
{
    class StageMarker : MonoBehaviour
    {
        /// <summary>
        /// Set only by SetEnable. SetAsCurrent reads it to choose between the locked and unlocked
        /// visuals when the marker is not current.
        /// </summary>
        public bool IsEnabled { get; private set; }
        public int StageNum { get; private set; }

        private GameObject currentObj;
        private GameObject lockedObj;
        private GameObject unlockedObj;
        private GameObject lightObj;

        /// <summary>
        /// Filled by InitLines with two entries per line transform (straight piece and corner).
        /// SetEnable iterates them, so calling SetEnable before Initialize hits a null list and
        /// throws.
        /// </summary>
        private System.Collections.Generic.List<GameObject> lineOns;
        private System.Collections.Generic.List<GameObject> lineOffs;

        private ClientMV.Data.CampaignStageData stageData;

        private void Awake()
        {
            currentObj = transform.FindChildByName("Current").gameObject;
            lockedObj = transform.FindChildByName("Locked").gameObject;
            unlockedObj = transform.FindChildByName("Unlocked").gameObject;
            lightObj = transform.FindChildByName("Light").gameObject;
        }

        public void Initialize(bool isOn, bool isCurrent, ClientMV.Data.CampaignStageData data, System.Collections.Generic.List<Transform> lineList)
        {
            stageData = data;
            StageNum = data.ID;

            InitNames(data.Number);
            InitLines(lineList);
            
            SetEnable(isOn);
            SetAsCurrent(isCurrent);
        }

        /// <summary>
        /// A number above 0 is written as digits on all three labels. Zero or a negative number
        /// shows "INTRO" instead, at font size 24.
        /// </summary>
        private void InitNames(int number)
        {
            if (number > 0)
            {
                FontManager.CheckDefaultFont(currentObj.FindChildByName<Text>("Name")).text = number.ToString();
                FontManager.CheckDefaultFont(lockedObj.FindChildByName<Text>("Name")).text = number.ToString();
                FontManager.CheckDefaultFont(unlockedObj.FindChildByName<Text>("Name")).text = number.ToString();
            }
            else
            {
                FontManager.CheckDefaultFont(currentObj.FindChildByName<Text>("Name")).text = "INTRO";
                FontManager.CheckDefaultFont(lockedObj.FindChildByName<Text>("Name")).text = "INTRO";
                FontManager.CheckDefaultFont(unlockedObj.FindChildByName<Text>("Name")).text = "INTRO";
                // Font size changes only in this branch, so numeric labels keep the prefab's size.
                currentObj.FindChildByName<Text>("Name").fontSize = 24;
                lockedObj.FindChildByName<Text>("Name").fontSize = 24;
                unlockedObj.FindChildByName<Text>("Name").fontSize = 24;
            }

        }

        /// <summary>
        /// Each transform must contain children named LineHorizontal_Off, Corner_Off,
        /// LineHorizontal_On and Corner_On. A missing one makes .gameObject fail on a null result.
        /// </summary>
        private void InitLines(System.Collections.Generic.List<Transform> lineList)
        {
            lineOns = new System.Collections.Generic.List<GameObject>();
            lineOffs = new System.Collections.Generic.List<GameObject>();

            foreach (var transf in lineList)
            {
                var line = transf.FindChildByName("LineHorizontal_Off").gameObject;
                var corner = transf.FindChildByName("Corner_Off").gameObject;
                lineOffs.Add(line);
                lineOffs.Add(corner);

                var lineOn = transf.FindChildByName("LineHorizontal_On").gameObject;
                var cornerOn = transf.FindChildByName("Corner_On").gameObject;
                lineOns.Add(lineOn);
                lineOns.Add(cornerOn);
            }
        }

        /// <summary>
        /// When value is true, only the light and current objects show. When it is false, locked
        /// shows if IsEnabled is false and unlocked shows if it is true. Line pieces are not
        /// touched.
        /// </summary>
        public void SetAsCurrent(bool value)
        {
            lockedObj.SetActive(!value && !IsEnabled);
            unlockedObj.SetActive(!value && IsEnabled);
            lightObj.SetActive(value);
            currentObj.SetActive(value);
        }

        /// <summary>
        /// Resets the marker to a non-current look and turns each line piece on or off to match
        /// value.
        /// </summary>
        public void SetEnable(bool value)
        {
            IsEnabled = value;

            lockedObj.SetActive(!value);
            unlockedObj.SetActive(value);
            lightObj.SetActive(false);
            currentObj.SetActive(false);

            foreach (var line in lineOns)
            {
                line.SetActive(value);
            }

            foreach (var line in lineOffs)
            {
                line.SetActive(!value);
            }
        }

        /// <summary>
        /// Returns the same ID as StageNum and needs Initialize to have run.
        /// </summary>
        public int GetStageID()
        {
            return stageData.ID;
        }
    }

}
