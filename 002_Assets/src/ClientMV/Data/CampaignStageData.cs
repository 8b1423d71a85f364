/*
 * Data types for campaign stages and the stage groups that gather them. CampaignStageData adds
 * comic, text and image fields to StageDataBase, plus a next-stage link that
 * CampaignStageDataManager fills after sorting IDs. CampaignStageGroupData covers an inclusive
 * range of stage IDs and holds the stages found in that range. It also turns its Path string, a
 * JSON array of "region/location" entries, into Node objects.
 */
using EvtaRel;
using Melvezo;
using SELRINOR.Network;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ClientMV.Data
{
    public class CampaignStageData : StageDataBase
    {
        public string Comics;
        public bool IsBattle;
        public string AfterComics;
        public bool UseBlackOverlay;
        public string MainTitle;
        public string MainTitleKey;
        public string MainText;
        public string MainTextKey;
        public string MainImage;
        private const string MAIN_IMAGE_PATH = "Images/MainMenuBg/";

        public string MainImagePath
        {
            get
            {
                // Plain concatenation; a null MainImage yields just the folder prefix.
                return MAIN_IMAGE_PATH + MainImage;
            }
        }


        public int? NextStageID { get; private set; } = null;

        public CampaignStageData()
        {
            ClearData = new StageClearData(0);
        }

        public bool IsIntroComics()
        {
            // True only when Comics holds something other than the marker "CutsceneOnly"; an empty
            // Comics gives false.
            return false == Comics.IsNullOrEmpty() && false == Comics.Equals("CutsceneOnly");
        }

        public void SetNextStageID(int nextStageID)
        {
            NextStageID = nextStageID;
        }
    }

    public class CampaignStageGroupData
    {
        public int Page;
        public int ChapterNum;
        public int StageIDFrom;
        public int StageIDTo;
        public string WorldLocation;
        public string WorldLocationKey;
        public string Location;
        public string LocationKey;

        public string BackgroundImage;

        public string Path = null;

        public List<CampaignStageData> Stages;

        public bool Contains(int stageID)
        {
            // Both ends are inclusive, so From 10 and To 12 contains 10, 11 and 12.
            return StageIDFrom <= stageID && stageID <= StageIDTo;
        }
        public List<Node> GetNodePath()
        {
            // An empty path is written back into the field as "[]", so later calls and the
            // deserializer see an empty array and produce no nodes.
            if (Path.IsNullOrEmpty())
                Path = "[]";
            string[] nodeList = JsonConvert.DeserializeObject<string[]>(Path);
            List<Node> result = new List<Node>();
            foreach(string nodeString in nodeList)
            {
                result.Add(new Node(nodeString));
            }
            return result;
        }

        public class Node
        {
            public string RegionName;
            public string LocationName;
            public Node() { }
            public Node(string nodeString)
            {
                // Splits at the first '/', so "Forest/Camp/East" gives region Forest and location
                // Camp/East. An entry without '/' makes IndexOf return -1, and Substring(0, -1)
                // throws.
                int splitIndex = nodeString.IndexOf('/');
                RegionName = nodeString.Substring(0, splitIndex);
                LocationName = nodeString.Substring(splitIndex + 1);
            }
        }
    }
}
