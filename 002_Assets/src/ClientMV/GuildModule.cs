/*
 * Client-side guild access: each public method looks up the RPC module, calls the matching guild
 * endpoint and forwards the outcome to the caller's success or fail callback, passing only the
 * error message on failure. Responses that carry guild data go through ApplyGuildResponse, which
 * refreshes the cached Info, Users, JoinRequests, UserCount and LevelExp that the rest of the
 * client reads. Quitting or disbanding clears that cache. Membership flags are read live from the
 * account in ServerDataModule rather than cached here. A request handler builds a donation summary
 * by force-syncing the guild, syncing receipts and adding up card-donation receipts per donor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using EvtaRel;
using UnityEngine;
using Melvezo;
using ClientMV.Protocol;
using ClientMV.Data;
using ClientMV.UI;
using SELRINOR.Network;
using ClientMV.UI.Guild;

namespace ClientMV
{
    public class GuildModule : Module
    {
        /// <summary>
        /// Request answered by the handler below: DonationUsers holds one entry per donor, and
        /// ReceptsRowIds lists the row IDs of every receipt the handler examined, the same kind of
        /// list that RemoveReadDonationList takes.
        /// </summary>
        public class RequestUnreadRecievedDonationList : SuccessRequestBase
        {
            [Reply] public List<DonationUser> DonationUsers;
            [Reply] public List<long> ReceptsRowIds;
        }

        /// <summary>
        /// Static, so one set of flags is shared across the app; it is indexed by GuildStateType,
        /// whose five values match the array length.
        /// </summary>
        public static bool[] Guild_State = new bool[5];

        /// <summary>
        /// Read from the server account record on every access, so this reflects the latest synced
        /// account without needing a guild Sync.
        /// </summary>
        public bool IsInGuild => Melvezo.GameSystem.FindModule<ServerDataModule>().User.Account.TryRead().isInGuild;
        public string CurrentGuildAccount => Melvezo.GameSystem.FindModule<ServerDataModule>().User.Account.TryRead().guildAccount;
        /// <summary>
        /// True when the account has a guildAccount yet isInGuild is false; for example, isInGuild
        /// false with guildAccount "abc" gives true, while a null guildAccount gives false.
        /// </summary>
        public bool HasPendingJoinRequest => !IsInGuild && CurrentGuildAccount != null;
        /// <summary>
        /// The cached guild state below is written only by ApplyGuildResponse and is null (or 0)
        /// before the first response and after Quit or Disband.
        /// </summary>
        public GuildAccountRow Info { get; private set; }
        public GuildLevelAndExpRow LevelExp { get; private set; }
        public List<GuildMemberRow> Users { get; private set; }
        public List<GuildJoinRequestRow> JoinRequests { get; private set; }
        public int UserCount { get; private set; }

        /// <summary>
        /// Leaves the cached guild state untouched; the caller gets the matched guilds plus the
        /// user cache entries that came with them.
        /// </summary>
        public void Search(string keyword, Action<IEnumerable<GuildResponse>, Dictionary<long, UserCacheItem>> success, Action<string> fail)
        {
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.SearchAsync(keyword, ret =>
            {
                success.Invoke(ret.response, ret.userCaches);
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        public void SearchRecommendedGuilds(Action<IEnumerable<GuildResponse>> success, Action<string> fail)
        {
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.SearchRecommendedAsync(ret =>
            {
                success.Invoke(ret.response);
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        /// <summary>
        /// OpenType is reduced to a bool: only Public maps to true and every other value sends
        /// false. On success the new guild becomes the cached state before the caller's callback
        /// runs, and then the guild red dot is told to refresh.
        /// </summary>
        public void Create(string account, string name, GuildOptionData option, Action<Dictionary<long, UserCacheItem>> success, Action<string> fail)
        {
            bool isPublic = option.OpenType == OpenType.Public;

            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.CreateAsync(name, option.EmblemName, option.Location, isPublic, option.MinLimitLevel, option.MaxLimitLevel, ret =>
            {
                this.ApplyGuildResponse(ret.response);
                success.Invoke(ret.userCaches);
                new ReddotMessage.UpdateGuildReddotCall().Dispatch();
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        /// <summary>
        /// RequestJoin and CancelRequestJoin report success without touching the cached guild
        /// state.
        /// </summary>
        public void RequestJoin(string account, string comment, Action success, Action<string> fail)
        {
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.RequestJoinAsync(account, comment, ret =>
            {
                success.Invoke();
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        public void CancelRequestJoin(Action success, Action<string> fail)
        {
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.CancelRequestJoinAsync(ret =>
            {
                success.Invoke();
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        /// <summary>
        /// After the response is applied, the join-request indicator is switched off once no
        /// requests remain (a null or empty list); it is never switched on here.
        /// </summary>
        public void AcceptJoin(string targetUserName, Action<Dictionary<long, UserCacheItem>> success, Action<string> fail)
        {
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.AcceptJoinAsync(targetUserName, ret =>
            {
                this.ApplyGuildResponse(ret.response);
                if (ret.response.requests == null || ret.response.requests.IsEmpty())
                {
                    var message = new ReddotMessage.UpdateIndicatorMessage()
                    {
                        Type = IndicatorData.GuildJoinRequest,
                        IsIndicate = false
                    };
                    message.Dispatch();
                }
                success.Invoke(ret.userCaches);
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        /// <summary>
        /// Same flow as AcceptJoin, except the caller gets no user cache.
        /// </summary>
        public void RejectJoin(string targetUserName, Action success, Action<string> fail)
        {
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.RejectJoinAsync(targetUserName, ret =>
            {
                this.ApplyGuildResponse(ret.response);

                if (ret.response.requests == null || ret.response.requests.IsEmpty())
                {
                    var message = new ReddotMessage.UpdateIndicatorMessage()
                    {
                        Type = IndicatorData.GuildJoinRequest,
                        IsIndicate = false
                    };
                    message.Dispatch();
                }

                success.Invoke();
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        /// <summary>
        /// Kick, SetRank, SetNewLearder and Rename all replace the cached state with the server's
        /// updated guild response before calling success, so the callback already sees the new
        /// state.
        /// </summary>
        public void Kick(string targetUserName, Action<Dictionary<long, UserCacheItem>> success, Action<string> fail)
        {
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.KickAsync(targetUserName, ret =>
            {
                this.ApplyGuildResponse(ret.response);
                success.Invoke(ret.userCaches);
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        /// <summary>
        /// Returns member statuses straight to the caller; nothing is cached.
        /// </summary>
        public void GetMemberStatusListAsync(Action<List<MemberStatus>> success, Action<string> fail)
        {
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.GetMemberStatusListAsync(ret =>
            {
                success.Invoke(ret.membersStatus);
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        public void SetRank(string targetUserName, GuildRank newRank, Action success, Action<string> fail)
        {
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.SetRankAsync(targetUserName, newRank, ret =>
            {
                this.ApplyGuildResponse(ret.response);
                success.Invoke();
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        public void SetNewLearder(string newLeaderName, Action success, Action<string> fail)
        {
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.SetNewLeaderAsync(newLeaderName, ret =>
            {
                this.ApplyGuildResponse(ret.response);
                success.Invoke();
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        /// <summary>
        /// Passing null to ApplyGuildResponse clears every cached field. The red dot refresh is
        /// dispatched after success, when the cache is already cleared.
        /// </summary>
        public void Quit(Action success, Action<string> fail)
        {
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.QuitAsync(ret =>
            {
                this.ApplyGuildResponse(null);
                success.Invoke();
                new ReddotMessage.UpdateGuildReddotCall().Dispatch();
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        /// <summary>
        /// Same clearing sequence as Quit.
        /// </summary>
        public void Disband(Action success, Action<string> fail)
        {
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.DisbandAsync(ret =>
            {
                this.ApplyGuildResponse(null);
                success.Invoke();
                new ReddotMessage.UpdateGuildReddotCall().Dispatch();
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        public void Rename(string newName, Action success, Action<string> fail)
        {
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.RenameAsync(newName, ret =>
            {
                this.ApplyGuildResponse(ret.response);
                success.Invoke();
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        /// <summary>
        /// Sends the member version of the cached guild, or 0 when nothing is cached; for example,
        /// a cached guildMemberVersion of 7 sends 7. ApplyGuildResponse keeps the old Users list
        /// whenever the response has none.
        /// </summary>
        public void Sync(Action<Dictionary<long, UserCacheItem>> success, Action<string> fail)
        {
            int currentMemberVersion = this.Info != null ? (int)this.Info.guildMemberVersion : 0;

            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.SyncAsync(currentMemberVersion, ret =>
            {
                this.ApplyGuildResponse(ret.response);
                success.Invoke(ret.userCaches);
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        /// <summary>
        /// Unlike Sync, this ignores the cached version and always sends 0.
        /// </summary>
        public void ForceSync(Action<Dictionary<long, UserCacheItem>> success, Action<string> fail)
        {
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.SyncAsync(0, ret => // memberVersion을 0으로 Sync후에, 업데이트해준다.
            {
                this.ApplyGuildResponse(ret.response);
                success.Invoke(ret.userCaches);
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        /// <summary>
        /// Two chained calls: the testing endpoint forces the join, then a normal Sync reloads the
        /// guild state and delivers success or fail through its own callbacks.
        /// </summary>
        public void ForceJoinForTesting(string account, Action<Dictionary<long, UserCacheItem>> success, Action<string> fail)
        {
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Testing.ForceJoinGuildAsync(account, ret =>
            {
                this.Sync(success, fail);
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        /// <summary>
        /// Uses the same public/private mapping as Create and also sends the notice text.
        /// </summary>
        public void SetGuildOption(GuildOptionData option, Action success, Action<string> fail)
        {
            bool isPublic = option.OpenType == OpenType.Public;
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            module.Guild.SetOptionAsync(option.EmblemName, option.Location, isPublic, option.MinLimitLevel, option.MaxLimitLevel, option.Notice, ret =>
            {
                ApplyGuildResponse(ret.response);
                success.Invoke();
            }, (LogicError err) =>
            {
                fail.Invoke(err.msg);
            });
        }

        /// <summary>
        /// Checks the RPC module and its guild client before calling, and reports an empty message
        /// through fail if either is missing. Server failures are logged as well as passed on.
        /// </summary>
        public void SyncAccount(Action success, Action<string> fail)
        {
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
            if (module != null && module.Guild != null)
            {
                module.Guild.SyncAccountAsync(ret =>
                {
                    success.Invoke();
                }, (LogicError err) =>
                {
                    Melvezo.Trace.Error("SyncAccountAsync is Failed:" + err.msg);
                    fail.Invoke(err.msg);
                });
            }
            else
                fail.Invoke(string.Empty);
        }

        /// <summary>
        /// Force-syncs the guild to get a user cache, then syncs receipts, then walks all receipts
        /// that have a template message, newest first. Only CARD_DONATED templates are summed per
        /// donor id. Any failure along the way, or no template receipts at all, replies false.
        /// </summary>
        [RequestHandler]
        private void OnHandler(RequestUnreadRecievedDonationList msg)
        {
            this.ForceSync(userCaches =>
            {
                RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();
                module.Receipt.SyncAsync(ret =>
                {
                    var user = Melvezo.GameSystem.FindModule<ServerDataModule>().User;

                    // The query is deferred, so Any() and the foreach below each evaluate it
                    // against the receipt store.
                    var read = from x in user.Receipt.ReadAll()
                               where x.templateMsg != null
                               orderby x.RowId descending
                               select x;

                    if (!read.Any())
                    {
                        msg.ReplyResult(false);
                        return;
                    }
                    var results = new Dictionary<long, DonationUser>();
                    msg.ReceptsRowIds = new List<long>();
                    foreach (var receiptRow in read)
                    {
                        // A template that fails to parse throws inside this callback and no reply
                        // is sent.
                        var templeteMsg = Newtonsoft.Json.JsonConvert.DeserializeObject<MailTemplateMsg>(receiptRow.templateMsg);

                        // 파싱 결과 보낸사람이 있고, 수량이 있는것만 추린다.
                        if (templeteMsg.TemplateKey != "CARD_DONATED")
                            continue;

                        // A missing donorUserId or count falls back to 0. Values are turned into
                        // strings and then parsed, so non-numeric text throws.
                        var RawUserId = templeteMsg.TemplateArgs.ContainsKey("donorUserId") ? long.Parse(templeteMsg.TemplateArgs["donorUserId"].ToString()) : 0;
                        var Count = templeteMsg.TemplateArgs.ContainsKey("count") ? int.Parse(templeteMsg.TemplateArgs["count"].ToString()) : 0;


                        // 유저의 ID를 가지고 같은 유저로부터 받은 도네이션이 있다면 수량만 추가해준다.
                        if (results.ContainsKey(RawUserId))
                        {
                            // A later receipt from the same donor only adds to the count; name,
                            // card and profile stay from the first (newest) receipt. For example,
                            // receipts of 2 and then 3 cards from donor 42 give one entry with 5.
                            results[RawUserId].DonationCount += Count;
                        }
                        else
                        {
                            DonationUser item = new DonationUser();
                            item.UserId = templeteMsg.TemplateArgs.ContainsKey("donorUserId") ? long.Parse(templeteMsg.TemplateArgs["donorUserId"].ToString()) : 0;
                            item.CardName = templeteMsg.TemplateArgs.ContainsKey("cardName") ? templeteMsg.TemplateArgs["cardName"].ToString() : string.Empty;
                            item.DonationCount = Count;
                            // Profile details come from the user cache when it has the donor.
                            // Otherwise the name in the template is used, with level 0 and no
                            // image.
                            if(userCaches != null && userCaches.Any())
                            {
                                var userCacheItem = userCaches.ContainsKey(item.UserId) ? userCaches[item.UserId] : null;
                                if (userCacheItem != null)
                                {
                                    var profileImage = userCacheItem.profileImage;
                                    item.UserName = userCacheItem.userName;
                                    item.UserLevel = userCacheItem.level;
                                    // An empty cached image falls back to a default image name.
                                    item.ProfileImage = !profileImage.IsNullOrEmpty() ? profileImage : "PlayerMale01";
                                }
                                else
                                {
                                    item.UserName = templeteMsg.TemplateArgs.ContainsKey("donorUserName") ? templeteMsg.TemplateArgs["donorUserName"].ToString() : string.Empty;
                                    item.UserLevel = 0;
                                    item.ProfileImage = null;
                                }
                                
                            }
                            else
                            {
                                item.UserName = templeteMsg.TemplateArgs.ContainsKey("donorUserName") ? templeteMsg.TemplateArgs["donorUserName"].ToString() : string.Empty;
                                item.UserLevel = 0;
                                item.ProfileImage = null;
                            }

                            // Entries with donor id 0 or count 0 are not stored, so a later
                            // receipt from that donor starts a new entry. The receipt row id is
                            // still recorded below either way.
                            if (item.UserId != 0 && item.DonationCount != 0)
                                results.Add(item.UserId, item);
                        }
                        // Every CARD_DONATED receipt is recorded here, including ones that added
                        // no entry; other template keys are skipped before this point.
                        msg.ReceptsRowIds.Add(receiptRow.RowId);
                    }

                    if (results.Any()) msg.DonationUsers = results.Values.ToList();

                    // Replies true only when at least one donor entry was built; DonationUsers
                    // stays null otherwise.
                    msg.ReplyResult(msg.DonationUsers != null && !msg.DonationUsers.IsEmpty());
                },
                (LogicError err) =>
                {
                    msg.ReplyResult(false);
                });
            }, err => { msg.ReplyResult(false); });
        }
        /// <summary>
        /// Does nothing for an empty list. The removal is not awaited: success is ignored and
        /// failure is only logged.
        /// </summary>
        public void RemoveReadDonationList(List<long> removeIds)
        {
            if (!removeIds.Any())
                return;
            RPCModule module = Melvezo.GameSystem.FindModule<RPCModule>();

            module.Receipt.RemoveAsync(removeIds, result => { }, result => { Melvezo.Trace.Error("GuildModule - Receipt.RemoveAsync is Failed:" + result.msg); });
        }

        /// <summary>
        /// The only writer of the cached guild state. A null response means no guild and resets
        /// everything. Otherwise every field is taken from the response except Users, which is kept
        /// when the response carries no list, so JoinRequests can become null while Users stays
        /// filled.
        /// </summary>
        private void ApplyGuildResponse(GuildResponse response)
        {
            if (response != null)
            {
                this.Info = response.info;
                if(response.users != null)
                    this.Users = response.users;
                this.JoinRequests = response.requests;
                this.UserCount = response.userCount;
                this.LevelExp = response.levelAndExp;
            }
            else
            {
                this.Info = null;
                this.Users = null;
                this.JoinRequests = null;
                this.UserCount = 0;
                this.LevelExp = null;
            }
        }

        // Guild_State 의 칸 (ClientMV.UI.Guild.GuildReddotState 와 같은 순서): 0 = 카드 지원, 1 = 가입 신청, 2 = 가입, 3 = 채팅, 4 = 카드 요청 충전
        public enum GuildStateType
        {
            GuildDonateCard = 0,
            GuildJoinRequest = 1,
            GuildJoin = 2,
            GuildChat = 3,
            GuildDonateCard_Recharge = 4,
        }
    }
}
