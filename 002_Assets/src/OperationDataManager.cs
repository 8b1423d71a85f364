using StoryModule = ClientMV.StoryModule;
using StoryHistoryModule = ClientMV.StoryHistoryModule;
using ClientMV.Data;
using ClientMV.Protocol;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.EpochDateBorder;
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using DrasaBex;
using UnityEngine;
using System.Linq;
using DuelType = EvtaRel.Duel.DuelType;

public class OperationData : StageDataBase
{
    protected OperationData()
    {
        // ClearData always exists, so LoadProgress can set State without null checks.
        ClearData = new StageClearData(0);
    }

    public string UserName { get; set; } // 서버에서 온 nickname 
}

public class OperationDataManager
{
    public Dictionary<string, int> CommonConstants => ClientMV.Data.DB.CommonConstants; // the game's common constants, as the trial screens read them here
    public readonly Dictionary<int, OperationData> OperationDataTable;
    private readonly string operationDataPath = "Data/OperationData";
    public EpochDate<BorderTrial> ResetDate { get; private set; } // 서버의 마지막 공략 리셋 날짜
    public bool IsResettable { get; private set; } // 리셋 가능 여부 확인에 사용
    public List<TrialOpponent> operationDecks { get; private set; } // 현재 유저의 공략에서 등장하는 시나리오 덱들

    public OperationDataManager()
    {
        OperationDataTable = BundleResources.LoadEncodedJson<Dictionary<int, OperationData>>(operationDataPath);
    }

    public OperationData GetOperationDataByID(int operationID)
    {
        // Throws KeyNotFoundException for an ID that is not in the table.
        return OperationDataTable[operationID];
    }

    //조사 시나리오 ID 구하기
    public int GetLastStageID()
    {
        // Returns the highest ID. Last throws InvalidOperationException when the table is empty.
        return OperationDataTable.Values.OrderBy(x => x.ID).Last().ID;
    }

    //조사에 등장하는 상대의 실력 값 가져오기
    public int GetOpponentLevel(string userName)
    {
        // Requires operationDecks to be loaded and to contain userName. Find returns null
        // otherwise, and reading level then throws.
        var deck = operationDecks.Find(opponent => opponent.userName == userName);

        return deck.level;
    }

    //조사에 등장하는 상대의 덱 정보 가져오기
    public DeckInfo GetDeckInfo(string userName)
    {
        var deck = operationDecks.Find(opponent => opponent.userName == userName);

        return JsonConvert.DeserializeObject<DeckInfo>(deck.deck);
    }

    /// <summary>
    /// Requires operationDecks to be set first. Number is one-based, so Number 1 reads
    /// operationDecks[0].
    /// </summary>
    public void LoadProgress()
    {
        //데이터에 닉네임 입력, 이걸로 조사 정보 가져옴.
        foreach (var operationData in OperationDataTable)
        {
            operationData.Value.UserName = operationDecks[operationData.Value.Number - 1].userName;
        }

        //최대 싱글모드 최근 클리어 ID 구하기
        int lastFinishedID = 0;
        var module = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.Trial, StageDifficulty.Normal);

        if (module.Query())
        {
            lastFinishedID = module.LastID;
        }
        else
        {
            //최근 ID를 못 가져오면 첫번째 시나리오 ID가 최근 ID
            //최근 ID는 조사에 하나도 하지 않았을 때 최초 진입시 진행에 해당하는 해결 가능한 조사를 체크하기 위해 필요.
            OperationDataTable.First().Value.ClearData.State = StageState.ToClear;
        }

        //진행도 체크
        bool isSetNotCleared = false;
        // Example: with IDs 1 to 5 and lastFinishedID 3, IDs 1 to 3 become Cleared, 4 becomes
        // ToClear, and 5 becomes NotCleared.
        foreach (var operationData in OperationDataTable)
        {
            if (operationData.Value.ID <= lastFinishedID)
                operationData.Value.ClearData.State = StageState.Cleared;
            else if (!isSetNotCleared)
            {
                operationData.Value.ClearData.State = StageState.ToClear;
                isSetNotCleared = true;
            }
            else
                operationData.Value.ClearData.State = StageState.NotCleared;
        }
    }

    public void InitStage(Action callback)
    {
        var module = GameSystem.FindModule<StoryModule>();
        var serverModule = GameSystem.FindModule<ServerDataModule>();

        //서버와 비교하고 확인하기 위해 필요
        var serverTO = serverModule.User.Account.TryRead().timezoneOffset;

        //공략 정보 얻기
        Action finalCallback = () =>
        {
            TrialRow payload = module.GetOperationInfo();

            operationDecks = JsonConvert.DeserializeObject<List<TrialOpponent>>(payload.opponentDecks);
            ResetDate = payload.resetDate;
            // True when today's date in the server's timezone differs from the last reset date.
            IsResettable = EpochDate<BorderTrial>.FromTimestamp(Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC), serverTO) != payload.resetDate;

            LoadProgress();
        };

        // Combined delegate: the state refresh runs before the caller's callback.
        finalCallback += callback;
        var info = module.GetOperationInfo();

        if (info == null) // 가장 최초에 조사 데이터가 등장해야 하면 리셋부터 시키고 Finalcallback
        {
            module.ResetOperation(finalCallback);
        }
        else
        {
            operationDecks = JsonConvert.DeserializeObject<List<TrialOpponent>>(info.opponentDecks);
            ResetDate = info.resetDate;
            IsResettable = EpochDate<BorderTrial>.FromTimestamp(Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC), serverTO) != info.resetDate;

            LoadProgress();
            // Called synchronously here. On the reset path, it runs only after ResetOperation
            // completes.
            callback.Invoke();
        }
    }

    public void ResetStage(Action callback)
    {
        var module = GameSystem.FindModule<StoryModule>();
        var serverModule = GameSystem.FindModule<ServerDataModule>();

        //서버와 비교하고 확인하기 위해 필요
        var serverTO = serverModule.User.Account.TryRead().timezoneOffset;

        // 공략 정보 얻기
        Action finalCallback =
            () =>
            {
                TrialRow payload = module.GetOperationInfo();

                operationDecks = JsonConvert.DeserializeObject<List<TrialOpponent>>(payload.opponentDecks);
                ResetDate = payload.resetDate;
                IsResettable = EpochDate<BorderTrial>.FromTimestamp(Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC), serverTO) != payload.resetDate;

                LoadProgress();
            };

        finalCallback += callback;

        module.ResetOperation(finalCallback);
    }
}
