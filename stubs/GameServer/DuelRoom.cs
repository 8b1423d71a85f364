// Stands in for the game server: a PvP room's duel, run by the project's own rules (002's EvtaRel duel). PVPRoom.AddDuelAction
// runs the action (Duel.ExecuteAction, the rules' server entry), then what the server plays itself: the phases that no
// player plays (Duel.CreateEndPhaseAction) and the AI's side (players whose AIPlayer has an AI mode, or in a PvP duel that
// no member plays, whose start readies them: AIBrain, as the client's AIModule thinks; in blitz the AI ends its card pick
// and before-combat phases, as BlitzAIModule does), until a
// player's main phase or the duel's end (blitz's card pick and before-combat phases, which both players end, the
// server ends when both are ready). Each call's executions are numbered (sn from 1), the room's members get
// InboxType.Duel ["new_execution", sn] and PVPRoom.GetDuelExecution answers them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using Melvezo;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class DuelRoom
    {
        public readonly Duel Duel;
        public readonly List<UserState> Members;
        private readonly List<JObject> executions = new List<JObject>();

        public DuelRoom(string serializedDuel, params UserState[] members)
        {
            Duel = Deserialize(serializedDuel);
            Members = members.ToList();
        }

        private static Duel Deserialize(string serializedDuel)
        {
            return ResumeDuel.DeserializeServerDuel(serializedDuel, DB.CardDataRepository, DB.TriggerDataRepository, DB.SynergyDataRepository,
                new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable), new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table));
        }

        // A room's duel as the server's rules set it up (with DuelFactory.CreatePvpDuel's parameters): of the given duel's
        // type, AI modes and turn times, with the room's players' decks and leaders (PVPUserInfo's deckInfo) and their levels' HP.
        public static string NewDuel(string given, JObject room)
        {
            Duel like = Deserialize(given);
            JToken[] players = { room["playerA"], room["playerB"] };
            DeckInfo[] decks = players.Select(p => p["deckInfo"].ToObject<DeckInfo>()).ToArray();
            EvtaRel.Duel.Leader[] leaders = decks.Select(d => DB.LeaderDataRepository.CreateLogicLeader(d.LeaderCard, DB.LeaderDataRepository.Find(d.LeaderCard).DefaultHp, DB.LeaderDataRepository.Find(d.LeaderCard).LeaderSkillUsable, null)).ToArray();
            AIMode[] modes = like.AIPlayers?.Select(a => a.AIMode).ToArray() ?? new[] { AIMode.Disable, AIMode.Disable };
            return Serialize(like.DuelType, leaders, decks, players.Select(p => p.Value<int>("userLevel")).ToArray(), modes, like.TurnTimeTable, like.DuelType.IsDebugUsable());
        }

        // An elimination duel (Elimination.Start's) made as the client's DuelFactory.CreateEliminationDuel makes it, so that
        // the room's executions apply to the client's duel (the same card ids; the user player A): the user's elimination
        // deck (its cards at level 1, as DeckModule reads it) against the opponent's (EliminationUserInfo's userLevel and
        // deck), which AIPractice plays, each at its level's HP. The AI's leader is SHIELDTrainingHumanoid, the one the
        // client's AILeaderFactory takes when the user has no other (it picks among the user's at random); in elimination
        // a leader's HP is its characters' (EliminationSetLeaderHp). All its phases are ended by the server.
        public static string NewEliminationDuel(string cards, string leaderCard, int level, JObject opponent)
        {
            DeckInfo[] decks = { new DeckInfo(cards, leaderCard), opponent["deck"].ToObject<DeckInfo>() };
            EvtaRel.Duel.Leader[] leaders = new[] { leaderCard, "SHIELDTrainingHumanoid" }.Select(l => DB.LeaderDataRepository.CreateLogicLeader(l, DB.LeaderDataRepository.Find(l).DefaultHp, false)).ToArray();
            return Serialize(DuelType.Elimination, leaders, decks, new[] { level, opponent.Value<int>("userLevel") }, new[] { AIMode.Disable, AIMode.AIPractice }, DB.TurnTime, false);
        }

        // The duel of the type (player A first) with the players' leaders, decks and AI modes, each at its level's HP, serialized.
        private static string Serialize(DuelType type, EvtaRel.Duel.Leader[] leaders, DeckInfo[] decks, int[] levels, AIMode[] modes, List<int> turnTimes, bool debugUsable)
        {
            int baseHp = DB.CommonConstants.GetOrDefault("LeaderHpDefault", 1000), resource = DB.CommonConstants.GetOrDefault("InitialResourceDefault", 1);
            int[] hps = Enumerable.Range(0, 2).Select(i => type.IsBlitzMode() ? DuelParameterFactory.GetBlitzPlayerHp(baseHp, levels[i]) : DuelParameterFactory.GetPlayerHp(baseHp, levels[i], leaders[i].DefaultLeaderHp)).ToArray();
            var parameter = new DuelParameter(type, PlayerNo.Player1, leaders, hps, hps, levels, decks, modes, modes.Select(DB.AIDataRepository.GetAIScore).ToArray(),
                0, new[] { resource, resource }, 0, turnTimes, debugUsable);
            var enhance = new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable);
            var fragments = new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table);
            return (type.IsBlitzMode()
                ? new BlitzDuel(parameter, DB.CardDataRepository, DB.BlitzTriggerDataRepository, DB.SynergyDataRepository, enhance, fragments, new EvtaRel.Data.BattleConfigData(), null)
                : type == DuelType.Elimination
                ? new EliminationDuel(parameter, DB.CardDataRepository, DB.TriggerDataRepository, DB.SynergyDataRepository, enhance, fragments, new EvtaRel.Data.BattleConfigData(), null)
                : new Duel(parameter, DB.CardDataRepository, DB.TriggerDataRepository, DB.SynergyDataRepository, enhance, fragments, new EvtaRel.Data.BattleConfigData(), null)).Serialize();
        }

        // PVPRoom.AddDuelAction: the action and what the server plays after it; the executions' sn (null: nothing ran).
        public int? AddAction(Router caller, string actionName, string action)
        {
            JArray msg;
            lock (this)
            {
                var list = new List<DuelExecutionItem>(Duel.ExecuteAction(actionName, action));
                IDuelAction next;
                for (int i = 0; i < 1000 && (next = ServerAction()) != null; i++)
                {
                    list.AddRange(Duel.ExecuteAction(next));
                }
                if (list.Count == 0)
                {
                    return null;
                }
                executions.Add(new JObject { ["userId"] = caller.User.UserId, ["executions"] = JArray.FromObject(list) });
                msg = new JArray { "new_execution", executions.Count };
            }
            // told outside the room's lock: another member's server, which holds its own lock while it answers, may be
            // waiting for the room (GetDuelExecution)
            foreach (UserState member in Members)
            {
                if (member.World != null)
                {
                    member.World.PushInbox(member, 0, msg);
                }
            }
            if (caller.User.World == null)
            {
                caller.PushInbox(0, msg.ToString(Newtonsoft.Json.Formatting.None));
            }
            return msg.Value<int>(1);
        }

        // PVPRoom.Concede: the member's side gives up by the rules' concede (Duel.CreateConcedeDuelAction), run and told as an action is.
        public void Concede(Router caller, UserState member)
        {
            IDuelAction concede = Duel.CreateConcedeDuelAction((PlayerNo)Members.IndexOf(member));
            AddAction(caller, concede.GetActionName(), Newtonsoft.Json.JsonConvert.SerializeObject(concede));
        }

        // PVPRoom.GetDuelExecution: the executions numbered sn ({userId, executions: [{name, data}]}).
        public JObject Execution(int sn)
        {
            lock (this)
            {
                if (sn < 1 || sn > executions.Count)
                {
                    throw new GameLogicException("NO_SUCH_EXECUTION");
                }
                return executions[sn - 1];
            }
        }

        // Whether the member (player A, then B) won the room's duel; null while it runs.
        public bool? IsWinner(UserState member)
        {
            return Duel.IsDuelEnd ? Duel.Winner == (PlayerNo)Members.IndexOf(member) : (bool?)null;
        }

        // a player with an AI mode; in a PvP duel (which has no AIPlayers) a player that no member plays, an AI match's opponent
        private bool IsAI(PlayerNo playerNo)
        {
            return Duel.AIPlayers == null ? (int)playerNo >= Members.Count : Duel.GetAIPlayer(playerNo).AIMode != AIMode.Disable;
        }

        // What the server plays next, or null while a player is to act (or the duel has not started or has ended).
        private IDuelAction ServerAction()
        {
            if (Duel.IsDuelEnd)
            {
                return null;
            }
            if (!Duel.HasFlag(DuelFlag.DuelStarted))
            {
                // a PvP duel starts once both players are ready: the AI readies as a player's client does, by its start action
                foreach (PlayerNo p in Duel.GetPlayerNoList().Where(p => Duel.DuelType.IsPvp() && IsAI(p) && !Duel.HasFlag(p == PlayerNo.Player1 ? DuelFlag.Player1Ready : DuelFlag.Player2Ready)))
                {
                    return Duel.DuelType.IsBlitzMode() ? new BlitzStartDuel(p) : (IDuelAction)new DuelActionStartDuel(p);
                }
                return null;
            }
            PlayerNo side = Duel.TurnSide;
            switch (Duel.Phase)
            {
                case Phase.MainPhase:
                    return IsAI(side) ? Think(side) : null;
                case Phase.BlitzPickCardPhase:
                case Phase.BlitzBeforeCombatPhase:
                    foreach (PlayerNo p in Duel.GetPlayerNoList().Where(p => IsAI(p) && !Duel.GetPlayer(p).HasFlag(PlayerFlag.SlotReady)))
                    {
                        return Duel.Phase == Phase.BlitzPickCardPhase ? new EndBlitzCardPickPhase(p, Duel.Phase, Duel.Turn) : (IDuelAction)new DuelActionEndBlitzBeforeCombatPhase(p, Duel.Phase, Duel.Turn);
                    }
                    return Duel.GetPlayerNoList().TrueForAll(p => Duel.GetPlayer(p).HasFlag(PlayerFlag.SlotReady)) ? Duel.CreateEndPhaseAction(false) : null;
                default:
                    return Duel.CreateEndPhaseAction(false);
            }
        }

        // The AI's action in its main phase (AIModule.ProcessAIThink's), its turn's end when it picks none that is valid.
        private IDuelAction Think(PlayerNo playerNo)
        {
            AIPlayer aiPlayer = Duel.GetAIPlayer(playerNo);
            aiPlayer.SetAIScore(DB.AIDataRepository.GetAIScore(aiPlayer.AIMode));
            var brain = new AIBrain(Duel, playerNo, aiPlayer);
            Run(brain.Think());
            IDuelAction action = brain.SelectedAction;
            if (action == null || !DuelProcessor.ValidateAction(Duel, action))
            {
                return Duel.CreateEndPhaseAction(false);
            }
            aiPlayer.EnqueueAIBestAction(action);
            return action;
        }

        private static void Run(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                if (routine.Current is IEnumerator sub)
                {
                    Run(sub);
                }
            }
        }
    }
}
