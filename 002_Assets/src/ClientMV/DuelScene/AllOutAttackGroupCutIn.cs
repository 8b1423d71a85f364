/*
 * Finds the cut children of one cut-in effect object and builds one panel per cut, stored in an
 * array indexed by cut number. The cut whose name ends in "_Main" fills slot 0. Every other cut
 * goes to the slot given by the number after the prefix in its name. Callers read panels through
 * GetMainCutInPanel and GetCutInPanel, and SetColor forwards a color set name to the object's
 * ColorSelector when there is one.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using IxmeZa;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Melvezo;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    class AllOutAttackGroupCutIn
    {
        public AllOutAttackGroupCutIn(GameObject cutContainerGameObject)
        {
            this.cutContainerGameObject = cutContainerGameObject;
            RectTransform = cutContainerGameObject.GetComponent<RectTransform>();
            colorSelector = cutContainerGameObject.GetComponent<ColorSelector>();

            CollectCuts();

            // With no cuts the constructor stops here, so cutInPanels stays null and MaxCutNumber
            // stays 0; GetMainCutInPanel checks the same count and returns null.
            if(allCuts.Count <= 0) {
                Debug.LogError(cutContainerGameObject.name + 
                               "에서 올바른 컷을 찾을 수 없었습니다.");
                return;
            }

            SetupCutInPanels();
        }

        public int  MaxCutNumber { get; private set; }      

        public RectTransform RectTransform { get; private set; }

        public void SetColor(string colorSetName)
        {
            if(colorSelector != null) {
                colorSelector.Apply(colorSetName);
            }
        }

        void SetupCutInPanels()
        {
            MaxCutNumber = allCuts.Count - 1;
            // There is exactly one slot per collected cut, so the numbered cuts must run from 1 to
            // Count-1 with no repeats. A number outside that range throws, and a repeated number
            // leaves some slot null. For example, "_Main", 1 and 2 give three slots and
            // MaxCutNumber 2.
            cutInPanels = new AllOutAttackGroupCutInPanel[allCuts.Count];
            foreach(var cut in allCuts) {

                var cutName = cut.name;
                if(cutName.Equals(MainTargetCutName())) {
                    cutInPanels[0] = new AllOutAttackGroupCutInPanel(cut.gameObject, 0);
                }
                else {
                    var cutNumber = GetCutNumber(cutName);
                    cutInPanels[cutNumber] = new AllOutAttackGroupCutInPanel(cut.gameObject, cutNumber);
                }
            }
        }

        public AllOutAttackGroupCutInPanel GetMainCutInPanel()
        {
            if(allCuts.Count <= 0) {
                Debug.LogError("메인 컷이 존재하지 않습니다.");
                return null;
            }
            return cutInPanels[0];
        }

        public AllOutAttackGroupCutInPanel GetCutInPanel(int cutNumber)
        {
            if(cutNumber < 0 || cutNumber > MaxCutNumber) {
                Debug.LogError("잘못된 번호의 컷을 얻어오려 했습니다.");
                return null;
            }
            return cutInPanels[cutNumber];
        }

        void CollectCuts()
        {
            // The name filter uses Contains, so any child with the prefix anywhere in its name is
            // counted, including the main cut.
            allCuts = cutContainerGameObject.transform
                .FindChilds<Transform>()
                .Where(tr => tr.name.Contains(CutInPrefix))
                .ToList();
        }

        string MainTargetCutName()
        { return CutInPrefix + "_Main"; }

        /// <summary>
        /// For "AllOutAttackCut2" the text after the prefix is "2", giving cut number 2; -1 is the
        /// argument ToInt receives for text that does not convert.
        /// </summary>
        int GetCutNumber(string cutName)
        { return cutName.Substring(CutInPrefix.Length).ToInt(-1); }

        readonly string CutInPrefix = "AllOutAttackCut";
        AllOutAttackGroupCutInPanel[] cutInPanels;
        GameObject cutContainerGameObject;
        List<Transform> allCuts;
        ColorSelector colorSelector;
    }
}
