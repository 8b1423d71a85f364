/*
 * Turns JSON mission descriptions into scenario data. The text is deserialized into a list of
 * WaveTakeBase entries, and each entry writes into the shared MissionInstructionData. Both public
 * entry points wrap this between a Start step and an End step. End then asks the WaveFactory to
 * build the wave from the collected data, so CreateWave runs after every take has set the wave
 * number, decks and plans. WaveRule, WaveDeck and WavePlan are the take kinds declared here.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using EvtaRel.Duel.Scenario;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;

namespace ClientMV.StageFactory
{
    public class WaveDataLoader
    {
        private readonly WaveFactory factory;
        private readonly MissionInstructionData data;

        public WaveDataLoader(WaveFactory factory_, MissionInstructionData data_)
        {
            factory = factory_;
            data = data_;
        }

        public void CreateShotsWithPath(string encodedJsonPath)
        {
            new Start().CreateShots(factory, data);

            var jsonString = BundleResources.LoadEncodedText(encodedJsonPath);
            // When the encoded file can't be loaded, a dummy mission text is used instead, so
            // Start and End still produce a wave.
            if (jsonString == null)
                jsonString = BundleResources.LoadText("Data/SpecialMission/Dummy_Mission"); // 더미값을 입력해준다.
            CreateShotsInTake(jsonString);

            new End().CreateShots(factory, data);
        }

        public void CreateShotsWithJsonString(string jsonString)
        {
            new Start().CreateShots(factory, data);
            CreateShotsInTake(jsonString);
            new End().CreateShots(factory, data);
        }

        /// <summary>
        /// 실행명령 json string으로 실행명령 적재
        /// </summary>
        public void CreateShotsInTake(string jsonString)
        {
            // Takes run in array order, so a later WaveRule overwrites an earlier wave number,
            // while WaveDeck and WavePlan entries accumulate.
            var waveJsons = JsonConvert.DeserializeObject<List<WaveTakeBase>>(jsonString, new WaveTakeBaseConverter(string.Empty));
            foreach (var waveJson in waveJsons)
            {
                waveJson.CreateShots(factory, data);
            }
        }

        /// <summary>
        /// Opening step that does nothing.
        /// </summary>
        class Start : WaveTakeBase
        {
            public override void CreateShots(WaveFactory factory, MissionInstructionData mission)
            {
            }
        }

        class End : WaveTakeBase
        {
            public override void CreateShots(WaveFactory factory, MissionInstructionData mission)
            {
                // Must come after all takes, because CreateWave reads the filled
                // MissionInstructionData.
                factory.CreateWave();
            }
        }

        /// <summary>
        /// 웨이브 등장 규칙 ex. 1웨이브 등장 3웨이브
        /// 5웨이브 이후엔 스테이지 끝
        /// </summary>
        public class WaveRule : WaveTakeBase
        {
            [JsonProperty] public Wave.Number waveNumber;

            public override void CreateShots(WaveFactory factory, MissionInstructionData mission)
            {
                // With several WaveRule takes, the last one's number is kept.
                mission.WaveNumber = waveNumber;
            }
        }

        private class WaveDeck : WaveTakeBase
        {
            // (optional) 각 웨이브 덱 교체
            [JsonProperty] List<WaveDeckData> Deck;

            public override void CreateShots(WaveFactory factory, MissionInstructionData mission)
            {
                // A missing Deck logs an error and leaves existing deck entries untouched.
                if (Deck == null)
                {
                    Trace.Error("Invalid Json Data - WaveDeck");
                    return;
                }
                mission.WaveDeck.AddRange(Deck);
            }
        }

        /// <summary>
        /// 웨이브 시작시간 설정
        /// </summary>
        public class WavePlan : WaveTakeBase
        {
            [JsonProperty] public Wave.Number waveNumber;
            /// <summary>
            /// Becomes the key of the WavePlanList entry added below; stays 0 when absent from the
            /// JSON.
            /// </summary>
            [JsonProperty] public int waveTurn = 0; // 웨이브 끝난 후 대기하는 시간

            [JsonProperty] public ScenarioPlanData ScenarioPlanData = null;

            public override void CreateShots(WaveFactory factory, MissionInstructionData mission)
            {
                MakeScenarioPlan(factory, mission);
            }

            private void MakeScenarioPlan(WaveFactory factory, MissionInstructionData mission)
            {
                // No entry is added when ScenarioPlanData is absent or both of its instruction
                // lists are null.
                if (ScenarioPlanData != null && !ScenarioPlanData.IsEmpty())
                {
                    var waveScenario = new WavePlanList();
                    // Both arguments are factory.Player, so a plan with neither playerSide nor
                    // playerNo is assigned to the player.
                    ScenarioPlanData.InitPlayerNo(factory.Player, factory.Player);
                    waveScenario.AddPlan(ScenarioPlanData);

                    mission.WavePlanList.Add(new KeyValuePair<int, WavePlanList>(waveTurn, waveScenario));
                }
            }
        }
    }
}
