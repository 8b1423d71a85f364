/*
 * Stores the most recent non-PvP duel as base64 text files in a DuelData folder under the app's
 * persistent data path, and reads them back to resume or replay it. SaveCurrentDuel and
 * SaveReplayDuel write the files. CheckLoadDataValid, GetDuel and GetDuelType inspect them, and
 * LoadJsonDuel and ReplayJsonDuel deserialize them and dispatch a state switch. A shared isSaving
 * flag makes a second save return at once and makes the DeleteData coroutine wait before blanking
 * files. ApplyJsonDuel then turns a restored duel into presentation executions.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using EvtaRel.Duel;
using Melvezo;
using UnityEngine;
using Ionic.Zip;

using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Utilities;
using System.Linq;
using ClientMV.DuelScene;
using ClientMV.Data;
using EvtaRel;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Scenario;
using EvtaRel.Duel.Scenario.Condition;
using EvtaRel.Duel.Objective;
using EvtaRel.Snapshot;
using Hand = EvtaRel.Duel.Hand;
using Slot = EvtaRel.Duel.Slot;
using Character = EvtaRel.Duel.Character;
using UsedZone = EvtaRel.Duel.UsedZone;
using Battlefield = EvtaRel.Duel.Battlefield;
using TriggerData = EvtaRel.Data.TriggerData;
using ScoreCase = EvtaRel.Duel.AI.ScoreCase;

namespace ClientMV
{
    // 이 스크립트는 최근 하던 전투만 알 수 있음.
    public static class DuelSnapshot
    {
        /// <summary>
        /// Folder under Application.persistentDataPath; SaveText creates it when it is missing, and
        /// every path below starts with it.
        /// </summary>
        private const string DIR_PATH = "DuelData";

        private static readonly string jsonDuelPath = $"{DIR_PATH}/Duel.json";
        private static readonly string jsonDuelSceneParameterPath = $"{DIR_PATH}/DuelSceneParameter.json";
        private static readonly string jsonScenarioPath = $"{DIR_PATH}/Scenario.json";
        private static readonly string jsonObserveDataPath = $"{DIR_PATH}/ObserveData.json";

        /// <summary>
        /// These .bin paths are the files read and written here; each holds base64 text written
        /// with File.WriteAllText, not raw bytes.
        /// </summary>
        private static readonly string binaryJsonDuelPath = $"{DIR_PATH}/Duel.bin";
        private static readonly string binaryDuelSceneParameterPath = $"{DIR_PATH}/DuelSceneParameter.bin";
        private static readonly string binaryScenarioPath = $"{DIR_PATH}/Scenario.bin";
        private static readonly string binaryObserveDataPath = $"{DIR_PATH}/ObserveData.bin";

        /// <summary>
        /// True only while a save method is writing; both save methods check it to skip re-entry,
        /// and ProcessDeleteData polls it before clearing files.
        /// </summary>
        private static bool isSaving = false;

        /// <summary>
        /// Writes the duel file, then the scene parameter file, then the scenario file for scripted
        /// duels. Each early return leaves files from an earlier save untouched.
        /// </summary>
        public static void SaveCurrentDuel(Duel duel, DuelSceneParameter dParam)
        {
            if (isSaving)
            {
                return;
            }

            // Ended duels and PvP duels are never written.
            if (duel.IsDuelEnd || duel.DuelType.IsPvp())
            {
                return;
            }

            // These four types return early even though LoadJsonDuel has cases for some of them,
            // so for these types only data saved elsewhere could be resumed.
            if (duel.DuelType == DuelType.CampaignStage 
            || duel.DuelType == DuelType.Challenge 
            || duel.DuelType == DuelType.RankingPVE
            || duel.DuelType == DuelType.Infinity)
            {
                return;
            }

            // For OriginalStory only the four stage ids listed are saved; any other StageId
            // returns before anything is written.
            if (duel.DuelType == DuelType.OriginalStory)
            {
                int stageId = dParam.StageId;
                if (!(stageId == 401020 || stageId == 401021 || stageId == 401022 || stageId == 401025))
                {
                    return;
                }
            }

            if (GameSystem.FindModule<ObserverDuelModule>() != null)
            {
                return; // 옵저버 듀얼은 저장하지 않습니다.
            }

            // The duel time is set to the current UTC time before serializing, so it goes into the
            // saved duel.
            duel.UpdateDuelTime(DateTime.UtcNow);
            isSaving = true;

            string binaryJsonDuel = duel.SerializeToBase64Encoded();
            SaveText(binaryJsonDuelPath, binaryJsonDuel);

            string binaryDuelSceneParameter = SerializeAllFields.ConvertToBase64Encoded(dParam, true);
            SaveText(binaryDuelSceneParameterPath, binaryDuelSceneParameter);

            // The scenario file is written only for scripted duels with a non-null Scenario;
            // otherwise Scenario.bin keeps whatever it held before, or stays empty after
            // DeleteData.
            if (duel.DuelType.IsScripted())
            {
                ScenarioDuelModule scenarioDuelModule = GameSystem.FindModule<ScenarioDuelModule>();
                if (scenarioDuelModule.Scenario != null)
                {
                    string binaryScenario = SerializeAllFields.ConvertToBase64Encoded(scenarioDuelModule.Scenario, true);
                    SaveText(binaryScenarioPath, binaryScenario);
                }
            }

            isSaving = false;
        }

        /// <summary>
        /// Saves the scene parameters plus the ObserveDataModule's ObserveData for ReplayJsonDuel,
        /// with no duel type or end checks. It shares DuelSceneParameter.bin with SaveCurrentDuel,
        /// so whichever save runs last decides that file's content.
        /// </summary>
        public static void SaveReplayDuel(DuelSceneParameter dParam)
        {
            if (isSaving)
            {
                return;
            }

            isSaving = true;

            string binaryDuelSceneParameter = SerializeAllFields.ConvertToBase64Encoded(dParam, true);
            SaveText(binaryDuelSceneParameterPath, binaryDuelSceneParameter);

            ObserveDataModule modObserveData = GameSystem.FindModule<ObserveDataModule>();
            string binaryObserveData = SerializeAllFields.ConvertToBase64Encoded(modObserveData.ObserveData, true);
            SaveText(binaryObserveDataPath, binaryObserveData);

            isSaving = false;
        }

        /// <summary>
        /// Runs ProcessDeleteData through Chore.Execute, so the files may still hold data when this
        /// call returns.
        /// </summary>
        public static void DeleteData()
        {
            Chore.Execute(ProcessDeleteData);
        }

        /// <summary>
        /// Waits one fixed update at a time while a save is running, then writes empty text into
        /// the duel and scenario files instead of removing them. The scene parameter and observe
        /// data files are left as they are. Readers see the empty duel file as no saved duel
        /// through IsNullOrEmpty.
        /// </summary>
        private static IEnumerator ProcessDeleteData()
        {
            while (isSaving)
            {
                yield return new WaitForFixedUpdate();
            }
            SaveText(binaryJsonDuelPath, string.Empty);
            SaveText(binaryScenarioPath, string.Empty);
        }

        /// <summary>
        /// Returns true only when both files have text, the duel deserializes to non-null, its
        /// DuelVersion equals DuelConstant.DuelVersion, and its type is not blitz, elimination or
        /// infinity mode. A version mismatch, those modes, or any exception also queue DeleteData.
        /// Empty files or a null duel return false and keep the files.
        /// </summary>
        public static bool CheckLoadDataValid()
        {
            try
            {
                string loadDuelJson = LoadText(binaryJsonDuelPath);
                string loadDuelSceneParameterJson = LoadText (binaryDuelSceneParameterPath);

                if (loadDuelJson.IsNullOrEmpty() || loadDuelSceneParameterJson.IsNullOrEmpty())
                {
                    return false;
                }

                // GetDuel reads both files again and runs a full deserialize, so this check costs
                // as much as a real load.
                Duel duel = GetDuel();
                if (duel == null)
                {
                    return false;
                }

                // A duel saved under another DuelVersion is never loaded; its files are cleared.
                if (duel.DuelVersion != DuelConstant.DuelVersion)
                {
                    DeleteData();
                    return false;
                }

                if(duel.DuelType.IsBlitzMode())
                {
                    DeleteData();
                    return false;
                }

                if(duel.DuelType.IsEliminationMode())
                {
                    DeleteData();
                    return false;
                }

                if(duel.DuelType.IsInfinityMode())
                {
                    DeleteData();
                    return false;
                }
            }
            catch(Exception)
            {
                DeleteData();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns PVE when either file is missing or empty, so callers cannot tell "no save" from
        /// a saved PVE duel. Otherwise it deserializes the whole duel just to read its type.
        /// </summary>
        public static DuelType GetDuelType()
        {
            string loadDuelJson = LoadText(binaryJsonDuelPath);
            string loadDuelSceneParameterJson = LoadText (binaryDuelSceneParameterPath);

            if (loadDuelJson.IsNullOrEmpty() || loadDuelSceneParameterJson.IsNullOrEmpty())
            {
                return DuelType.PVE;
            }

            Duel loadDuel = LoadSavedDuel(loadDuelJson);

            return loadDuel.DuelType;
        }

        /// <summary>
        /// Returns null when either file is missing or empty. The scene parameter text is only
        /// checked for presence here, not parsed.
        /// </summary>
        public static Duel GetDuel()
        {
            string loadDuelJson = LoadText(binaryJsonDuelPath);
            string loadDuelSceneParameterJson = LoadText (binaryDuelSceneParameterPath);

            if (loadDuelJson.IsNullOrEmpty() || loadDuelSceneParameterJson.IsNullOrEmpty())
            {
                return null;
            }

            return LoadSavedDuel(loadDuelJson);
        }

        /// <summary>
        /// Resumes the saved duel. It picks the scene parameter subtype from the duel type, loads
        /// the optional scenario, and dispatches SwitchToRecoverDuel. It then queues DeleteData,
        /// and once that runs the duel file is empty and CheckLoadDataValid returns false.
        /// </summary>
        public static void LoadJsonDuel()
        {
            string loadDuelJson = LoadText(binaryJsonDuelPath);
            string loadDuelSceneParameterJson = LoadText (binaryDuelSceneParameterPath);

            if (loadDuelJson.IsNullOrEmpty() || loadDuelSceneParameterJson.IsNullOrEmpty())
            {
                Debug.Log("저장된 듀얼이 없습니다.");
                return;
            }

            Duel loadDuel = LoadSavedDuel(loadDuelJson);

            DuelSceneParameter loadDSP = null;
            // Picks the concrete DuelSceneParameter class to read by the duel type. PVE,
            // OriginalStory, Challenge and RankingPVE use the base class. Any type not listed
            // leaves loadDSP null, and that null goes into the state parameter.
            switch (loadDuel.DuelType)
            {
                case DuelType.PVE:
                case DuelType.OriginalStory:
                    loadDSP = DeserializeBson<DuelSceneParameter>(loadDuelSceneParameterJson);
                    break;
                case DuelType.SpecialMission:
                    loadDSP = DeserializeBson<SpecialMissionDuelSceneParameter>(loadDuelSceneParameterJson);
                    break;
                case DuelType.CampaignStage:
                    loadDSP = DeserializeBson<CampaignDuelSceneParameter>(loadDuelSceneParameterJson);
                    break;
                case DuelType.Trial:
                    loadDSP = DeserializeBson<OperationDuelSceneParameter>(loadDuelSceneParameterJson);
                    break;
                case DuelType.Infinity:
                    loadDSP = DeserializeBson<InfinityDuelSceneParameter>(loadDuelSceneParameterJson);
                    break;
                case DuelType.Challenge:
                case DuelType.RankingPVE:
                    loadDSP = DeserializeBson<DuelSceneParameter>(loadDuelSceneParameterJson);
                    break;
            }

            // With no scenario text, as for a non-scripted save or after DeleteData, Scenario
            // stays null in the state parameter.
            Scenario scenario = null;
            string loadScenarioJson = LoadText(binaryScenarioPath);
            if (!loadScenarioJson.IsNullOrEmpty())
            {
                scenario = DeserializeBson<Scenario>(loadScenarioJson);
            }

            MVStateModule.SwitchToRecoverDuel stateParam = new MVStateModule.SwitchToRecoverDuel()
            {
                Duel = loadDuel,
                DuelSceneParameter = loadDSP,
                Scenario = scenario
            };
            stateParam.Dispatch(null);

            DeleteData();
        }

        /// <summary>
        /// Replays from the observe data file. playerNo overwrites the saved
        /// DuelParameter.MyPlayerNo, and isShowHandCard becomes IsObserveModeShowHand. Nothing is
        /// deleted afterwards, so the same replay can be started again.
        /// </summary>
        public static void ReplayJsonDuel(PlayerNo playerNo = PlayerNo.Player1, bool isShowHandCard = false)
        {
            string loadObserveDataJson = LoadText(binaryObserveDataPath);
            if (loadObserveDataJson.IsNullOrEmpty())
            {
                Debug.Log("저장된 듀얼이 없습니다.");
                return;
            }
            ObserveData loadObserveData = DeserializeBson<ObserveData>(loadObserveDataJson);
            // The observe data file is read first, so a missing scene parameter file is only found
            // after that file has been deserialized.
            loadObserveData.DuelParameter.MyPlayerNo = playerNo;

            string loadDuelSceneParameterJson = LoadText(binaryDuelSceneParameterPath);
            if (loadDuelSceneParameterJson.IsNullOrEmpty())
            {
                Debug.Log("저장된 듀얼이 없습니다.");
                return;
            }

            DuelSceneParameter loadDSP = null;
            // Uses the same type-to-class mapping as LoadJsonDuel, keyed on the observe data's
            // duel type; unlisted types give a null loadDSP.
            switch (loadObserveData.DuelParameter.Type)
            {
                case DuelType.PVE:
                case DuelType.OriginalStory:
                    loadDSP = DeserializeBson<DuelSceneParameter>(loadDuelSceneParameterJson);
                    break;
                case DuelType.SpecialMission:
                    loadDSP = DeserializeBson<SpecialMissionDuelSceneParameter>(loadDuelSceneParameterJson);
                    break;
                case DuelType.CampaignStage:
                    loadDSP = DeserializeBson<CampaignDuelSceneParameter>(loadDuelSceneParameterJson);
                    break;
                case DuelType.Trial:
                    loadDSP = DeserializeBson<OperationDuelSceneParameter>(loadDuelSceneParameterJson);
                    break;
                case DuelType.Infinity:
                    loadDSP = DeserializeBson<InfinityDuelSceneParameter>(loadDuelSceneParameterJson);
                    break;
                case DuelType.Challenge:
                case DuelType.RankingPVE:
                    loadDSP = DeserializeBson<DuelSceneParameter>(loadDuelSceneParameterJson);
                    break;
            }

            MVStateModule.SwitchToReplayDuel stateParam = new MVStateModule.SwitchToReplayDuel()
            {
                Actions = loadObserveData.ObserveActions,
                DuelParameter = loadObserveData.DuelParameter,
                DuelSceneParameter = loadDSP,
                IsObserveModeShowHand = isShowHandCard,
                Hand = loadObserveData.Hand
            };
            stateParam.Dispatch(null);
        }

        /// <summary>
        /// Builds, in order, the timer start (non-PvP only), the snapshot, every hand card's stored
        /// UI executions, then slot and character condition recoveries. It hands the list to
        /// PresentationInterpreter only if that module is found; otherwise nothing is presented.
        /// </summary>
        public static void ApplyJsonDuel(Duel duel)
        {
            List<IExecution> duelExecution = new List<IExecution>();
            if (!duel.DuelType.IsPvp())
            {
                // The timer start is applied to the duel right away through DuelProcessor and is
                // also queued, so the restored timer counts from the load moment, not the save
                // moment.
                SetDuelTimerStartTime setDuelTimerStartTime = new SetDuelTimerStartTime(DateTime.UtcNow);
                DuelProcessor.ProcessDuelExecution(duel, setDuelTimerStartTime);
                duelExecution.Add(setDuelTimerStartTime);
            }

            RecoverSnapshot snapshotExecution = MakeSnapshotExecution(duel);
            duelExecution.Add(snapshotExecution);

            // Hand card executions are added for each player in the order Duel.GetPlayerNoList
            // returns them.
            foreach (PlayerNo playerNo in Duel.GetPlayerNoList())
            {
                Player player = duel.GetPlayer(playerNo);

                Hand hand = player.GetHand();

                foreach (CardDesc cardDesc in hand.GetCardList())
                {
                    duelExecution.AddRange(cardDesc.HandCardUIExecutions);
                }
            }

            // For each battlefield slot, every slot condition adds the executions it returns for
            // that slot's SlotEnum.
            duel.Battlefield.ForEachSlot(slot =>
            {
                slot.ForeachSlotCondition(slotCondition =>
                {
                    duelExecution.AddRange(slotCondition.ProcessRecoverCondition(duel, slot.SlotEnum));
                });
            });

            // For each character slot, every condition on its character adds executions keyed by
            // the character's CardId.
            List<Slot> cardSlots = duel.Battlefield.GetCharacterSlots();
            foreach (Slot cardSlot in cardSlots)
            {
                Character character = cardSlot.GetCharacter();
                character.ForeachCondition(condition =>
                {
                    duelExecution.AddRange(condition.ProcessRecoverCondition(duel, character.CardId));
                });
            }

            PresentationInterpreter presentationInterpreter = GameSystem.ModuleManager.Find<PresentationInterpreter>();
            if (presentationInterpreter != null)
            {
                presentationInterpreter.AddPresentation(duelExecution);
            }
        }

        /// <summary>
        /// Each call runs LoadAOTSettiing and builds new enhance and cosmic fragment tables from
        /// DB. It returns a newly deserialized Duel, so GetDuel, GetDuelType and LoadJsonDuel each
        /// deserialize independently.
        /// </summary>
        public static Duel LoadSavedDuel(string binaryJsonDuel)
        {
            //듀얼 저장 데이터 요청 전에 데이터 원본들이 모두 설정되어 있어야 함.
            //AOT에서 사용할 객체 타입 설정.
            LoadAOTSettiing();
            //듀얼 저장 데이터 요청
            Duel duel = Duel.DeserializeFromBase64Encoded(binaryJsonDuel,
            DB.CardDataRepository,
            DB.TriggerDataRepository,
            DB.SynergyDataRepository,
            new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable),
            new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table)
            );
            return duel;
        }

        /// <summary>
        /// Collects the local player's and the opponent's state, the battlefield occupants and cube
        /// slots, and the turn values into one RecoverSnapshot execution. The sides are chosen by
        /// the loaded duel's MyPlayerNo.
        /// </summary>
        private static RecoverSnapshot MakeSnapshotExecution(Duel newDuel)
        {
            Player newMe = newDuel.GetPlayer(newDuel.MyPlayerNo);
            PlayerSnapshotResult mePlayerSnapshotResult = GetPlayerSnapshotResult(newMe);

            Player opponent = newDuel.GetPlayer(newDuel.MyPlayerNo.GetOppositePlayerNo());
            PlayerSnapshotResult opponentPlayerSnapshotResult = GetPlayerSnapshotResult(opponent);

            BattlefieldSnapshotResult battlefieldSnapshotResult = GetBattlefieldSnapshotResult(newDuel);
            DuelValueSnapshotResult duelValueSnapshotResult = GetDuelValueSnapshotResult(newDuel);

            return new RecoverSnapshot(mePlayerSnapshotResult,
                                   opponentPlayerSnapshotResult,
                                   battlefieldSnapshotResult,
                                   duelValueSnapshotResult);

        }

        /// <summary>
        /// With TypeNameHandling.All, $type entries choose the runtime classes, and
        /// PreserveReferencesHandling.Objects resolves $id and $ref back to shared instances.
        /// </summary>
        public static T DeserializeJson<T>(string jsonString)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects
            };
            return JsonConvert.DeserializeObject<T>(jsonString, settings);
        }

        /// <summary>
        /// Decodes the base64 text to bytes and reads them as BSON, letting embedded type names
        /// choose concrete classes. Text that is not valid base64 makes Convert.FromBase64String
        /// throw FormatException.
        /// </summary>
        public static T DeserializeBson<T>(string bsonString)
        {
            byte[] bson = Convert.FromBase64String(bsonString);
            MemoryStream ms = new MemoryStream(bson);
            BsonReader reader = new BsonReader(ms);
            JsonSerializer serializer = new JsonSerializer();
            serializer.TypeNameHandling = TypeNameHandling.All;
            return serializer.Deserialize<T>(reader);
        }

        private static PlayerSnapshotResult GetPlayerSnapshotResult(Player newPlayer)
        {
            PlayerNo playerNo = newPlayer.PlayerNo;
            int currentHp = newPlayer.HP;
            // For example, MaxHp 30 and HP 18 give missingHp 12.
            int missingHp = newPlayer.MaxHp - currentHp;
            Hand hand = newPlayer.GetHand();
            // Capped by the cards left in the library: 3 cards left and MaxHandAfterDraw 5 gives
            // 3, while 10 cards left gives 5.
            int cardsDrawnNum = Math.Min(newPlayer.GetLibrary().Count, hand.MaxHandAfterDraw);
            UsedZone usedZone = newPlayer.GetUsedZone();

            PlayerSnapshotResult playerSnapshotResult = new PlayerSnapshotResult(playerNo, currentHp, missingHp, hand, cardsDrawnNum, usedZone);
            return playerSnapshotResult;
        }

        private static BattlefieldSnapshotResult GetBattlefieldSnapshotResult(Duel newDuel)
        {
            Battlefield battlefield = newDuel.Battlefield;

            PlayerNo myPlayerNo = newDuel.MyPlayerNo;
            // Each side's characters are keyed by SlotEnum. FindCosmicCubeSlot adds cube indices
            // per slot for the same snapshot.
            EnumDictionary<SlotEnum, Character> mySideCharacterCardIds = battlefield.GetSlotEnumCharacterPair(newDuel.MyPlayerNo);
            PlayerNo opponetPlayerNo = myPlayerNo.GetOppositePlayerNo();
            EnumDictionary<SlotEnum, Character> opponentSideCharacterCardIds = battlefield.GetSlotEnumCharacterPair(opponetPlayerNo);
            EnumDictionary<SlotEnum, int> cubeSlotIndices = battlefield.FindCosmicCubeSlot();

            BattlefieldSnapshotResult battlefieldSnapshotResult =
            new BattlefieldSnapshotResult(myPlayerNo, mySideCharacterCardIds, opponetPlayerNo, opponentSideCharacterCardIds, cubeSlotIndices);
            return battlefieldSnapshotResult;
        }

        private static DuelValueSnapshotResult GetDuelValueSnapshotResult(Duel newDuel)
        {
            // Turn side, turn count and phase are copied as they are, so the restored presentation
            // starts on the saved turn state.
            PlayerNo turnSide = newDuel.TurnSide;
            int turnCount = newDuel.Turn;
            Phase currentPhase = newDuel.Phase;

            DuelValueSnapshotResult duelValueSnapshotResult = new DuelValueSnapshotResult(turnSide, turnCount, currentPhase);
            return duelValueSnapshotResult;
        }

        /// <summary>
        /// Registers with Json.NET's AotHelper each generic Dictionary and List type found in saved
        /// duel data, so ahead-of-time compiled builds keep those closed generic types for
        /// deserialization. A new collection type added to duel state needs a matching line here.
        /// </summary>
        public static void LoadAOTSettiing()
        {
            AotHelper.EnsureDictionary<SlotEnum, Slot>();
            AotHelper.EnsureDictionary<string, List<TriggerData>>();
            AotHelper.EnsureDictionary<PlayerNo, Archive>();
            AotHelper.EnsureDictionary<ScoreCase, int>();
            AotHelper.EnsureDictionary<string, RecruitOption>();
            AotHelper.EnsureDictionary<string, bool>();
            AotHelper.EnsureDictionary<string, Records>();
            AotHelper.EnsureDictionary<PlayerFlag, int>();
            AotHelper.EnsureDictionary<CardRarity, List<int>>();
            AotHelper.EnsureDictionary<string, string>();
            AotHelper.EnsureDictionary<string, int>();

            AotHelper.EnsureList<CardDesc>();
            AotHelper.EnsureList<string>();
            AotHelper.EnsureList<IObjective>();
            AotHelper.EnsureList<SlotEnum>();
            AotHelper.EnsureList<int>();
            AotHelper.EnsureList<DuelFlag>();
            AotHelper.EnsureList<AreaCondition>();
            AotHelper.EnsureList<CharacterFlag>();
            AotHelper.EnsureList<SlotCondition>();
            AotHelper.EnsureList<SlotFlag>();
            AotHelper.EnsureList<PlayerCondition>();
            AotHelper.EnsureList<Instruction>();
            AotHelper.EnsureList<IDuelAction>();
            AotHelper.EnsureList<ICondition>();
            AotHelper.EnsureList<IExecution>();
            AotHelper.EnsureList<UsedEventCardInfo>();
            AotHelper.EnsureList<IDuelAIUsableAction>();
        }


        /// <summary>
        /// Resolves the path under persistentDataPath. A missing file returns null, and callers
        /// treat null and empty the same through IsNullOrEmpty.
        /// </summary>
        private static string LoadText(string path)
        {
            string filePath = Application.persistentDataPath.Combine(path);

            if (!File.Exists(filePath))
            {
                return null;
            }

            return filePath.ReadAllText();
        }

        /// <summary>
        /// Creates the DuelData folder if it is missing, then overwrites the whole file. Writing
        /// empty text leaves an empty file, which readers treat as no data.
        /// </summary>
        private static void SaveText(string path, string text)
        {
            string dirPath = Application.persistentDataPath.Combine(DIR_PATH);
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            path = Application.persistentDataPath.Combine(path);

            File.WriteAllText(path, text);
        }
    }
}
