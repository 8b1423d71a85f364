/*
 * Shows the ranked PVP result: a row of record markers sized by the new tier's trophy count and
 * filled up to the new score, a win-streak label, and the shared PVPInfoUI strip. Awake collects
 * and reverses the markers and hides the panel. The Initialize message handler shows the panel and
 * sets every marker. It then passes play time, names and opponent deck on to PVPInfoUI.Initialize.
 */
using ClientMV.Data;
using Melvezo;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace ClientMV.UI.DuelResult
{
    public class RankPVPResultUI : MVUIPartBehaviour
    {
        [SceneObject("./RecordGroup")]
        private Transform recordGroup;

        [SceneObject("./Text_WinningStreak")]
        private GameObject winningStreak;

        [SceneObject("./PVPInfoUI")]
        private PVPInfoUI pvpInfoUI;

        private List<StateSelector.StateSelector_V3> recordList;
        protected override void Awake()
        {
            base.Awake();

            // GetComponentsInChildren returns markers in hierarchy order, including one on
            // RecordGroup itself if present. Reversing the list makes index 0 the last marker in
            // the hierarchy, which is where filling starts.
            this.recordList = new List<StateSelector.StateSelector_V3>(recordGroup.GetComponentsInChildren<StateSelector.StateSelector_V3>());
            this.recordList.Reverse();

            this.gameObject.SetActive(false);
        }

        [Handler]
        private void Handler(Initialize msg)
        {
            this.gameObject.SetActive(true);

            // Example with 7 markers, Trophy 5 and ToScore 3: indices 0 to 2 show as Active, 3 to
            // 4 show as Deactive, and 5 to 6 are hidden.
            for (int i = 0; i < this.recordList.Count; i++)
            {
                if (i < msg.ToTier.Trophy)
                {
                    this.recordList[i].SetActive(true);
                    if (i < msg.ToScore)
                    {
                        this.recordList[i].Set("Active");
                    }
                    else
                    {
                        this.recordList[i].Set("Deactive");
                    }
                }
                else
                {
                    this.recordList[i].SetActive(false);
                }
            }

            this.winningStreak.SetActive(msg.IsWinStreak);

            this.pvpInfoUI.Initialize(msg.PlayTime, msg.MyName, msg.OpponentName, msg.OpponentDeckInfo);
        }

        #region Messages
        public class Initialize : MessageBase
        {
            public PVPTierData ToTier;
            public int ToScore;
            public bool IsWinStreak;
            public TimeSpan PlayTime;
            public string MyName;
            public string OpponentName;
            public EvtaRel.DeckInfo OpponentDeckInfo;
        }
        #endregion
    }
}
