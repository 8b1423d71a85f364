namespace ClientMV.StageFactory
{
    using System;
    using System.Collections.Generic;
    using ClientMV.Cutscene;
    using ClientMV.Cutscene.Take;
    using EvtaRel;
    using EvtaRel.Duel.Action;
    using EvtaRel.Duel.Execution;
    using EvtaRel.Duel.Scenario;
    using Melvezo;

    /// <summary>
    /// Stage 에서 Wave 시작 규정 작성
    /// </summary>
    internal class WaveRuleMaker
    {
        /// <summary>
        /// 시나리오 members
        /// </summary>
        Scenario scenario;

        /// <summary>
        /// 플레이어.
        /// </summary>
        PlayerNo player;

        /// <summary>
        /// 적.
        /// </summary>
        PlayerNo enemy;

        /// <summary>
        /// Database에서 읽어온 stage의 ID
        /// </summary>
        int stageID;

        /// <summary>
        /// D-1에서 유저가 진행하고 있는 stage Number (1 ~ 5).
        /// </summary>
        int stageNum;

        /// <summary>
        /// The sub quest factory
        /// </summary>
        SubQuestFactory subQuestFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="WaveRuleMaker" /> class.
        /// </summary>
        /// <param name="scenario_">Scenario_.</param>
        /// <param name="player_">Player_.</param>
        /// <param name="enemy_">Enemy_.</param>
        /// <param name="stageID_">Identifier of the stage_.</param>
        /// <param name="stageNum_">Stage number_.</param>
        public WaveRuleMaker(Scenario scenario_, PlayerNo player_, PlayerNo enemy_, int stageID_, int stageNum_)
        {
            scenario = scenario_;
            player = player_;
            enemy = enemy_;
            stageID = stageID_;
            stageNum = stageNum_;
            subQuestFactory = new SubQuestFactory();
        }

        /// <summary>
        /// Instruction과 Stage, Wave에 대한 Mission 정보를 이용해, 해당 Mission 의 종료 조건과 연출을 그린 Instruciton 생성.
        /// </summary>
        /// <param name="endSide">End side.</param>
        /// <param name="endPhase">End phase.</param>
        /// <param name="missionType">Mission type.</param>
        /// <param name="instruction">Instruction.</param>
        /// <param name="item">Item.</param>
        public void SelectWaveRule(out PlayerNo endSide, out Phase endPhase, MissionType missionType, Instruction instruction, MissionInstructionData item)
        {
            // Several mission types share one factory class. AttackLeaderOnce,
            // AttackLeaderWithValue and DefeatLeader all resolve to the AttackLeader name, and
            // both Alliance variants resolve to "Alliance". Every other type uses its own enum
            // name.
            string missionName = string.Empty;
            switch (missionType)
            {
                case MissionType.AttackLeaderWithValue:
                case MissionType.AttackLeaderOnce:
                case MissionType.DefeatLeader:
                    missionName = MissionType.AttackLeader.ToString();
                    break;
                case MissionType.AllianceWithCharacter:
                case MissionType.AllianceWithTurret:
                    missionName = "Alliance";
                    break;
                default:
                    missionName = missionType.ToString();
                    break;
            }

            // Reflection type 얻기
            string className = typeof(InstructionFactoryBase).Namespace + "." + missionName + "Mission"; // instance화 시킬 type의 namespace
            // The type name is the InstructionFactoryBase namespace plus the mission name plus
            // "Mission", for example "AttackLeaderMission". Passing true makes GetType throw when
            // no such class exists, so a new MissionType needs a matching class here.
            Type type = Type.GetType(className, true);

            // instance화 시키기
            var mission = Activator.CreateInstance(type) as InstructionFactoryBase;

            // base 지정하기
            mission.SetBase(instruction, item);

            // WaveInstruction에 주 DuelAction + subQuest 과정 작성
            subQuestFactory.MakeSubQuest(player, enemy, mission.WaveInstruction, item, stageID);

            // 예외 처리
            mission.SetCondition(stageNum);

            #region Wave 1: 기존의 start와 동일
            // Wave가 1인경우
            if (mission.Data.WaveNumber == 0)
            {
                // Battelefield에 더미 카드를 깝니다.
                mission.SetStagePlan(player, enemy);

                // 시작 조건
                mission.SetEndTiming(out endSide, out endPhase);

                // Stage에서 미리 Battlefield상에 등장중인 Character가 있다면 여기서 recruit 시킵니다.
                mission.RecruitCharacter();
            }

            // 아닐경우
            else
            {
                // 시작 조건
                SetWaveConnection(out endSide, out endPhase, mission);
            }

            // 작성된 WaveInstruction을 시나리오에 추가
            scenario.Add(mission.WaveInstruction);
            #endregion
        }

        /// <summary>
        /// Wave가 2 수준 이상일 때, 이전의 Wave의 진행에서 어떤 LeaderType으로 바뀌는지 결정하는 로직.
        /// </summary>
        /// <param name="endSide">The end side.</param>
        /// <param name="endPhase">The end phase.</param>
        /// <param name="mission">The mission instruction.</param>
        private void SetWaveConnection(out PlayerNo endSide, out Phase endPhase, InstructionFactoryBase mission)
        {
            // Hand에 붙어 있는 카드들은 다 새웨이브로 넘어갈 때 떨어짐
            mission.WaveInstruction.AddAction(new ClearHandCardScript(player));

            // 레넌센에 있는 카드들은 다 라이브러리로 옮김.
            mission.WaveInstruction.AddAction(new AddExecutionScript(player, new AddCardToLibraryFromUsedZone(player)));

            // missionAttackLeader일 때에만,
            if ((mission.Data.Objective.Type == MissionType.AttackLeader ||
                mission.Data.Objective.Type == MissionType.AttackLeaderOnce ||
                mission.Data.Objective.Type == MissionType.AttackLeaderWithValue ||
                mission.Data.Objective.Type == MissionType.DefeatLeader) &&
                mission.Data.Objective.MissionClearValue != null)
            {
                // 리더의 MaxHP 를 목표의 값으로 바꿈.
                mission.WaveInstruction.AddAction(
                    new AddExecutionScript(player, new SetLeaderMaxHp(enemy, mission.Data.Objective.MissionClearValue.Value, false)));
            }

            // 새 웨이브가 적 보스일 때, Leader를 바꾸는 연출
            if (!mission.Data.MidBossName.IsNullOrEmpty())
            {
                // With no MidBossName the enemy leader stays the same and only respawns below.
                mission.WaveInstruction.AddAction(new AddExecutionScript(player, new ChangeLeader(enemy, mission.Data.MidBossName)));
            }

            // A 0.5s pause between the hand and library reset and the dummy cards appearing.
            mission.WaveInstruction.AddAction(new AddExecutionScript(player, new AddPresentationDurationScript(0.5f)));

            // 더미 카드 등장하고
            mission.SetStagePlan(player, enemy);

            // 종료 타이밍 설정
            mission.SetEndTiming(out endSide, out endPhase);

            // 적 리더 등장 연출
            mission.WaveInstruction.AddAction(
                new AddExecutionScript(player, new SpawnLeader(enemy)));

            // 적 리더 등장 직후 연출
            var take = new List<TakeBase>();
            // The opponent HUD is shown only after the new leader has spawned.
            take.Add(new Show() { ETC = "OpponentHUD" });
            mission.WaveInstruction.AddAction(
                new PlayCutsceneScript(player, CutsceneType.BattlefieldDialogue, DialougeFactory.GetJsonStringFromTakes(take)));

            mission.WaveInstruction.AddAction(new AddExecutionScript(player, new AddPresentationDurationScript(0.7f)));

            // Stage characters are recruited after the leader spawn and HUD presentation, so they
            // appear last.
            mission.RecruitCharacter();

            // 상대 턴 시작 전 연출 시간 추가
            mission.WaveInstruction.AddAction(new AddExecutionScript(player, new AddPresentationDurationScript(0.5f)));

            // 턴 종료 -> 라운드는 증가하지 않으면서, 다음 턴을 진행하도록
            mission.WaveInstruction.AddAction(new AddExecutionScript(player, new SetTurnSide(endSide)));

            // 플레이어 hand card DrawCard의 서술과 겹치지 않기 위해!! 반드시 Duel.StageFactory.Start에서도 이 함수들 전에 선언!
            List<string> handCardList = new List<string>();

            // Only plans under key 1 are read, and among those only Start-phase scenario plans.
            // Their DrawCardInstruction names are collected, so the list is empty when none exist.
            foreach (KeyValuePair<int, WavePlanList> planItem in mission.Data.WavePlanList)
            {
                int key = planItem.Key;
                WavePlanList wavePlanList = planItem.Value;
                if (key == 1)
                {
                    foreach (WavePlanData plan in wavePlanList.PlanData)
                    {
                        var scenarioPlan = plan as ScenarioPlanData;
                        // A plan without a phase is compared using the enum's default value.
                        if (scenarioPlan != null && scenarioPlan.Phase.GetValueOrDefault() == Phase.Start)
                        {
                            foreach (Instruction instruction in scenarioPlan.Instructions)
                            {
                                var draw = instruction as DrawCardInstruction;
                                if (draw != null)
                                {
                                    handCardList.Add(draw.Name);
                                }
                            }
                        }
                    }
                }
            }

            // The collected names go to DrawCardToMaxScript, which is always added, even with an
            // empty list.
            mission.WaveInstruction.AddAction(new DrawCardToMaxScript(player, handCardList));
        }
    }
}
