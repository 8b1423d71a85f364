/*
 * Converts campaign scenario data into stage files built from wave takes. ConvertStageMission
 * walks every campaign stage and picks the player side from MeFirst. Each conversion reads a
 * Scenario from the bundled text Data/Scenario/Stage/<id> and turns it into one WaveRule take
 * followed by one WavePlan take per instruction, all for the first wave. It then writes the list
 * as JSON under the App or Patch stage folder. ConvertScenarioToStageJson runs the same last two
 * steps on a Scenario already in memory.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ClientMV.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Scenario;
using Melvezo;
using IxmeZa;
using static ClientMV.Data.DB;
using ClientMV.StageFactory;
using WaveDataLoader = ClientMV.StageFactory.WaveDataLoader;

namespace ClientMV
{
    public class StageJsonTransfer
    {
        public void ConvertStageMission()
        {
            foreach (var key in DB.CampaignStageDataManager.stageDataTable.Keys)
            {
                var data = DB.CampaignStageDataManager.stageDataTable[key];
                var campaignID = data.ID;
                var playerNo = PlayerNo.Player1;
                // The side is Player1 when the stage has MeFirst set and Player2 otherwise; the
                // campaign ID is also used as the output stage ID.
                if (!data.MeFirst)
                {
                    playerNo = PlayerNo.Player2;
                }

                ConvertCampaignToSpecialMission(campaignID, campaignID, playerNo);
            }
        }

        public void ConvertCampaignToSpecialMission(int campaignID, int stageID, PlayerNo playerNo)
        {
            Scenario scenario = ReadCampaignScenario(campaignID, playerNo);
            List<WaveTakeBase> takeList = ConvertWavePlan(scenario);
            WriteStageJson(takeList, stageID);
        }

        public void ConvertScenarioToStageJson(Scenario scenario, int stageID)
        {
            List<WaveTakeBase> takeList = ConvertWavePlan(scenario);
            WriteStageJson(takeList, stageID);
        }

        private Scenario ReadCampaignScenario(int stageID, PlayerNo playerNo)
        {
            var campaignJson = BundleResources.LoadText("Data/Scenario/Stage/" + stageID);
            var data = JsonConvert.DeserializeObject<Scenario>(campaignJson);   
            return data;
        }

        private List<WaveTakeBase> ConvertWavePlan(Scenario scenario)
        {
            List<WaveTakeBase> takeList = new List<WaveTakeBase>();
            
            var waveRule = new WaveDataLoader.WaveRule();
            // TakeName is the runtime type name, here WaveRule, and the same is done for each
            // WavePlan below.
            waveRule.TakeName = waveRule.GetType().Name;
            waveRule.waveNumber = Wave.Number.First;
            takeList.Add(waveRule);
            
            foreach (var instruction in scenario.Instructions)
            {
                var waveplan = new WaveDataLoader.WavePlan();
                waveplan.waveNumber = Wave.Number.First;
                waveplan.TakeName = waveplan.GetType().Name;

                // A new WavePlan may come without ScenarioPlanData, so one is created with an
                // empty instruction list before the instruction is added.
                if (waveplan.ScenarioPlanData == null)
                {
                    waveplan.ScenarioPlanData = new ScenarioPlanData();
                    waveplan.ScenarioPlanData.Instructions = new List<Instruction>();
                }
                // Each source instruction is rebuilt into a new Instruction with the same
                // conditions, actions, PlayerNo and Phase. A scenario with 3 instructions
                // therefore yields 4 takes, counting the WaveRule.
                var scenarioInstruction = new Instruction();               

                {
                    foreach (var condition in instruction.Conditions)
                    {
                        scenarioInstruction.AddCondition(condition);
                    }
                    foreach (var action in instruction.Actions)
                    {
                        scenarioInstruction.AddAction(action);
                    }
                    scenarioInstruction.PlayerNo = instruction.PlayerNo;
                    scenarioInstruction.Phase = instruction.Phase;
                    waveplan.ScenarioPlanData.Instructions.Add(scenarioInstruction);
                }

                takeList.Add(waveplan);
            }
            return takeList;
        }

        private void WriteStageJson(List<WaveTakeBase> takes, int stageID)
        {
            var dirPathApp = "Assets/BundleResources/App/Data/Scenario/Stage";
            var dirPathPatch = "Assets/BundleResources/Patch/Data/Scenario/Stage";

            bool isApp = false;
            
            // Tutorial stages up to LastStageOfTutorial, plus the tutorial AI practice stage, are
            // written to the App folder; all other IDs go to Patch.
            if (stageID <= AssetBundle.AssetBundleModule.LastStageOfTutorial || stageID == JoinBattleLineModule.TUTORIAL_AI_PRACTICE_ID)
            {
                isApp = true;
            }
            string dirPath = isApp ? dirPathApp : dirPathPatch;
            
            var settings = new JsonSerializerSettings();
            // Null members are left out and enums are written by name in indented form, then saved
            // as UTF-16 text to <folder>/Scenario_<stageID>.json.
            settings.NullValueHandling = NullValueHandling.Ignore;
            settings.Converters.Add(new StringEnumConverter());
            
            string json = JsonConvert.SerializeObject(takes, Newtonsoft.Json.Formatting.Indented, settings);
            ResourcesEx.SaveTextFile(string.Format("{0}/Scenario_{1}.json", dirPath, stageID), json, Encoding.Unicode);
        }
    }
}
