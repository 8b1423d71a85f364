/*
 * Pulls reward receipts and mail rows from the injected serverData and turns matching receipts
 * into UI reward lists through MailParser. Each Pop method scans GetReceipts, deserializes each
 * receipt's templateMsg JSON into MailTemplateMsg, and matches on TemplateKey or on one
 * TemplateArgs entry. It collects the matched RowIds and deletes them in one batch through
 * RemoveReceipt, while Peek runs the same scan without deleting. Deliver, DeliverMany, Remove,
 * CleanUpMailList and Sync make RPCModule calls and run the caller's action only once the server
 * call succeeds, or at once when there is nothing to send. Sync uses isLoading to ignore calls
 * made while a sync is still pending.
 */
using ClientMV.Protocol;
using Melvezo;
using SELRINOR.Network;
using Newtonsoft.Json;
using DrasaBex;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClientMV
{
    internal class MailModule : Melvezo.Module
    {
        /// <summary>
        /// Read by GetMail, GetMails, GetReceipts and CleanUpMailList; it is set by injection, not
        /// by the constructor.
        /// </summary>
        [Injection] private ServerDataModule serverData;
        /// <summary>
        /// Upper bound on the ids sent in one Mail.RemoveAsync call by Remove; for example, 250 ids
        /// go out as requests of 100, 100 and 50.
        /// </summary>
        readonly int MAX_MAIL_REMOVE = 100;

        /// <summary>
        /// True from the start of Sync until its success or failure handler runs; while it is set,
        /// further Sync calls return without calling back.
        /// </summary>
        private bool isLoading = false;

        #region Instance

        public MailModule() { }

        static public MailModule GetInstance()
        {
            // Looks the module up through GameSystem on every call instead of caching it.
            return GameSystem.FindModule<MailModule>();
        }

        #endregion

        #region Peek or Pop Mails

        public List<IEnumerable<UI.MailRewardData>> PeekStageRewards(int stageID)
        {
            // Returns one parsed reward list per receipt whose "stageId" argument matches, and
            // leaves the receipts in place; PopStageRewards does the same and then deletes them.
            return PeekStageRewardsInternal("stageId", stageID);
        }

        public List<IEnumerable<UI.MailRewardData>> PopStageRewards(int stageID)
        {
            return PopStageRewardsInternal("stageId", stageID);
        }

        /// <summary>
        /// 이벤트 스테이지의 보상 꺼내오기
        /// </summary>
        /// <param name="stageID"></param>
        /// <returns></returns>
        public List<IEnumerable<UI.MailRewardData>> PopEventStageRewards(int stageID)
        {
            // Uses the "eventStageId" argument, so a normal stage receipt with the same number is
            // not taken.
            return PopStageRewardsInternal("eventStageId", stageID);
        }

        /// <summary>
        /// The match compares the ToString text of the argument with the decimal text of stageID,
        /// so any stored value whose text equals that number matches.
        /// </summary>
        private List<IEnumerable<UI.MailRewardData>> PeekStageRewardsInternal(string argKey, int stageID)
        {
            // Each element holds one receipt's rewards, unmerged, so the caller can still tell the
            // receipts apart.
            var result = new List<IEnumerable<UI.MailRewardData>>();

            foreach (var dataRow in this.GetReceipts())
            {
                var templateMsg = JsonConvert.DeserializeObject<MailTemplateMsg>(dataRow.templateMsg);
                if (templateMsg.TemplateArgs.ContainsKey(argKey) && templateMsg.TemplateArgs[argKey].ToString() == stageID.ToString())
                {
                    result.Add(MailParser.Parse(dataRow.parcelOutput.Data));
                }
            }

            return result;
        }

        private List<IEnumerable<UI.MailRewardData>> PopStageRewardsInternal(string argKey, int stageID)
        {
            var result = new List<IEnumerable<UI.MailRewardData>>();
            // Ids are gathered during the loop and sent after it as a single RemoveReceipt batch.
            var removeIds = new List<long>();

            foreach (var dataRow in this.GetReceipts())
            {
                var templateMsg = JsonConvert.DeserializeObject<MailTemplateMsg>(dataRow.templateMsg);
                if (templateMsg.TemplateArgs.ContainsKey(argKey) && templateMsg.TemplateArgs[argKey].ToString() == stageID.ToString())
                {
                    result.Add(MailParser.Parse(dataRow.parcelOutput.Data));
                    removeIds.Add(dataRow.RowId);
                }
            }

            // RemoveReceipt returns at once on an empty list, so no request is sent when nothing
            // matched.
            this.RemoveReceipt(removeIds);

            return result;
        }

        /// <summary>
        /// Takes only the first receipt whose "opponentName" equals the name. Because GetReceipts
        /// sorts by descending RowId, this is the highest-RowId match, and any older matches stay.
        /// </summary>
        public List<IEnumerable<UI.MailRewardData>> PopDuelRewards(string opponentName)
        {
            var result = new List<IEnumerable<UI.MailRewardData>>();
            var removeIds = new List<long>();

            foreach (var dataRow in this.GetReceipts())
            {
                var templateMsg = JsonConvert.DeserializeObject<MailTemplateMsg>(dataRow.templateMsg);
                if (templateMsg.TemplateArgs.ContainsKey("opponentName") && templateMsg.TemplateArgs["opponentName"].ToString() == opponentName)
                {
                    result.Add(MailParser.Parse(dataRow.parcelOutput.Data));
                    removeIds.Add(dataRow.RowId);
                    break;// key 하나가 한 개의 value를 가진 것처럼 리턴됨
                }
            }
            this.RemoveReceipt(removeIds);
            return result;
        }

        /// <summary>
        /// Same first-match-only rule as PopDuelRewards, but it matches on TemplateKey
        /// "DUEL_DROP_REWARD".
        /// </summary>
        public List<IEnumerable<UI.MailRewardData>> PopDuelDropRewards()
        {
            var result = new List<IEnumerable<UI.MailRewardData>>();
            var removeIds = new List<long>();

            foreach (var dataRow in this.GetReceipts())
            {
                var templateMsg = JsonConvert.DeserializeObject<MailTemplateMsg>(dataRow.templateMsg);
                if (templateMsg.TemplateKey == "DUEL_DROP_REWARD")
                {
                    result.Add(MailParser.Parse(dataRow.parcelOutput.Data));
                    removeIds.Add(dataRow.RowId);
                    break;// key 하나가 한 개의 value를 가진 것처럼 리턴됨
                }
            }
            this.RemoveReceipt(removeIds);
            return result;
        }

        /// <summary>
        /// Flattens the rewards of up to count matching receipts into one list. With count 2 and
        /// three matches, the two highest-RowId receipts are merged and removed and the third is
        /// kept. A count of 0 or below never equals removeIds.Count after an add, so every match is
        /// taken.
        /// </summary>
        public List<UI.MailRewardData> PopRewards(string mailKey, int count = 1)
        {
            var result = new List<UI.MailRewardData>();
            var removeIds = new List<long>();

            foreach (var dataRow in this.GetReceipts())
            {
                var templateMsg = JsonConvert.DeserializeObject<MailTemplateMsg>(dataRow.templateMsg);
                if (templateMsg.TemplateKey == mailKey)
                {
                    result.AddRange(MailParser.Parse(dataRow.parcelOutput.Data));
                    removeIds.Add(dataRow.RowId);
                    if (removeIds.Count == count)
                    {
                        break;
                    }
                }
            }

            this.RemoveReceipt(removeIds);

            return result;
        }

        public List<UI.MailRewardData> PopRewardMail(string mailKey)
        {
            // Takes the default count of 1, so only the newest receipt with that key is popped.
            return PopRewards(mailKey);
        }

        public List<UI.MailRewardData> PopItemPurchased(string itemName)
        {
            var result = new List<UI.MailRewardData>();
            var removeIds = new List<long>();

            foreach (var dataRow in this.GetReceipts())
            {
                var templateMsg = JsonConvert.DeserializeObject<MailTemplateMsg>(dataRow.templateMsg);

                // The && means the "itemName" argument is read only for receipts whose key is
                // SHOP_ITEM_PURCHASED.
                if (templateMsg.TemplateKey == "SHOP_ITEM_PURCHASED" && itemName == templateMsg.TemplateArgs["itemName"].ToString())
                {
                    result.AddRange(MailParser.Parse(dataRow.parcelOutput.Data));
                    removeIds.Add(dataRow.RowId);
                    break;
                }
            }

            this.RemoveReceipt(removeIds);

            return result;
        }

        #endregion

        #region PopPromoteRewards
        /// <summary>
        /// Takes every receipt with the given key that was created at or after lastPlayTime; a
        /// receipt stamped exactly at lastPlayTime counts because the test is &gt;=. All matches
        /// are merged into one list and removed.
        /// </summary>
        public List<UI.MailRewardData> PopPromoteRewards(string key, Timestamp lastPlayTime)
        {
            var result = new List<UI.MailRewardData>();
            var removeIds = new List<long>();

            // The time filter runs before deserializing, so older receipts skip JSON parsing.
            foreach (var dataRow in this.GetReceipts().Where(x => x.creationTime >= lastPlayTime))
            {
                var templateMsg = JsonConvert.DeserializeObject<MailTemplateMsg>(dataRow.templateMsg);

                // 원하는 키인 보상만 꺼낸다.
                if (templateMsg.TemplateKey == key)
                {
                    result.AddRange(MailParser.Parse(dataRow.parcelOutput.Data));
                    removeIds.Add(dataRow.RowId);
                }
            }
            this.RemoveReceipt(removeIds);
            return result;
        }
        #endregion

        #region PopInfinityRewards
        /// <summary>
        /// Returns one list per receipt whose "stageType" argument text is "infinity", and removes
        /// all of them.
        /// </summary>
        public List<IEnumerable<UI.MailRewardData>> PopInfinityRewards()
        {
            var result = new List<IEnumerable<UI.MailRewardData>>();
            var removeIds = new List<long>();

            // 받지 아니한 infinity 영수증들을 수집한다
            foreach (var dataRow in this.GetReceipts())
            {
                var templateMsg = JsonConvert.DeserializeObject<MailTemplateMsg>(dataRow.templateMsg);
                if (templateMsg.TemplateArgs.ContainsKey("stageType") && templateMsg.TemplateArgs["stageType"].ToString() == "infinity")
                {
                    result.Add(MailParser.Parse(dataRow.parcelOutput.Data));
                    removeIds.Add(dataRow.RowId);
                }
            }

            this.RemoveReceipt(removeIds);

            return result;
        }
        #endregion

        #region Mail Exec
        /// <summary>
        /// When the mail has no reward data, success runs at once with no request. Otherwise
        /// success runs only after DeliverParcelAsync succeeds; on failure the error is logged and
        /// success is not called.
        /// </summary>
        public void Deliver(UI.MailUIData mailData, Action success)
        {
            var rowId = mailData.ID;
            if (mailData.RewardData.Any())
            {
                var moduleRPC = GameSystem.FindModule<RPCModule>();
                moduleRPC.Mail.DeliverParcelAsync(rowId, (result) =>
                {
                    success();
                }, (result) =>
                {
                    Trace.Error("DeliverParcelAsync is Failed" + result.msg);
                });
            }
            else
            {
                success();
            }
        }

        public void DeliverMany(List<UI.MailUIData> mailDatas, Action success)
        {
            // Mails without rewards are dropped before the request; if none are left, success runs
            // without any request.
            var rowIds = mailDatas.Where(x => x.RewardData.Any())
                                   .Select(x => x.ID)
                                   .ToList();
            if (rowIds.Any())
            {
                var moduleRPC = GameSystem.FindModule<RPCModule>();
                moduleRPC.Mail.DeliverParcelManyAsync(rowIds, (result) =>
                {
                    success();
                }, (result) =>
                {
                    Trace.Error("DeliverParcelAsync is Failed" + result.msg);
                });
            }
            else
            {
                success();
            }
        }

        /// <summary>
        /// Sends one Mail.RemoveAsync per chunk of at most MAX_MAIL_REMOVE ids and does not wait
        /// between chunks. Only the last chunk, the one at or under the limit, sets callBack, so
        /// success is tied to that request's reply; with 250 ids, success is wired to the 50-id
        /// request. An empty list sends nothing and never calls success.
        /// </summary>
        public void Remove(List<long> removeList, Action success = null)
        {
            var moduleRPC = GameSystem.FindModule<RPCModule>();
            while (removeList.Count > 0)
            {
                // This is a fresh local on each pass, so each success lambda captures its own
                // chunk's flag.
                var callBack = false;
                var chunk = removeList.ToList();
                if (chunk.Count > MAX_MAIL_REMOVE)
                {
                    chunk = chunk.Take(MAX_MAIL_REMOVE).ToList();
                }
                else
                {
                    callBack = true;
                }

                moduleRPC.Mail.RemoveAsync(chunk, (result) =>
                {
                    if (success != null)
                    {
                        if (callBack)
                        {
                            success();
                        }
                    }
                }, (result) =>
                {
                    Trace.Error("Mail.RemoveAsync is Failed:" + result.msg);
                });

                // Except drops the sent ids and also collapses any duplicates left in the list.
                // Each pass removes at least the whole chunk, so the loop ends.
                removeList = removeList.Except(chunk).ToList();
            }
        }

        /// <summary>
        /// Does not wait for the reply: the success handler is empty and failures are only logged.
        /// </summary>
        public void RemoveReceipt(List<long> removeIds)
        {
            if (removeIds.Any() == false)
            {
                return;
            }

            var moduleRPC = GameSystem.FindModule<RPCModule>();
            moduleRPC.Receipt.RemoveAsync(removeIds, (result) =>
            {
            }, (result) =>
            {
                Trace.Error("Receipt.RemoveAsync is Failed:" + result.msg);
            });
        }
        #endregion

        #region Get Mail Data
        /// <summary>
        /// 특정 메일 읽기
        /// </summary>
        /// <param name="mailId"></param>
        /// <returns></returns>
        public MailRow GetMail(long mailId)
        {
            return this.serverData.User.Mail.ReadByRowId(mailId);
        }

        /// <summary>
        /// 메일 정리
        /// </summary>
        /// <returns></returns>
        public IEnumerable<MailRow> GetMails()
        {
            // Keeps only mails without a parcelOutput, newest creationTime first, with the higher
            // RowId first when times are equal.
            return this.serverData.User.Mail.ReadAll()
                                            .Where(x => x.parcelOutput == null) // parcel(보상)이 있는 메일은 제외한다
                                            .OrderByDescending(x => x.creationTime) // 먼저 시간으로 정렬
                                            .ThenByDescending(x => x.RowId); // 그 이후 RowId로 정렬
        }

        /// <summary>
        /// 영수증 정리
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ReceiptRow> GetReceipts()
        {
            // Re-reads the receipt store on each call; the filter and sort run when the result is
            // enumerated.
            return this.serverData.User.Receipt.ReadAll()
                                        .Where(x => x.templateMsg != null && x.parcelOutput != null) // templateMsg가 없으면 에러난다. parcel(보상)이 없는 메일이면 아예 필터링한다
                                        .OrderByDescending(x => x.RowId); // 오버 라이딩 되는 경우를 방지하기 위해 RowID로 소팅한다
        }
        #endregion

        /// <summary>
        /// Passes every mail RowId in serverData to Remove, not only the ones GetMails shows. The
        /// empty check is needed because Remove never calls success for an empty list.
        /// </summary>
        public void CleanUpMailList(Action success)
        {
            var removeList = this.serverData.User.Mail.ReadAll().Select(x => x.RowId).ToList();
            if (removeList.Any())
            {
                this.Remove(removeList, success);
            }
            else
            {
                success();
            }
        }

        /// <summary>
        /// On success, callBack runs before isLoading is cleared, so a Sync started from inside
        /// callBack returns without doing anything. On failure, callBack is not called.
        /// </summary>
        public void Sync(Action callBack)
        {
            if (this.isLoading)
            {
                return;
            }
            this.isLoading = true;

            var moduleRPC = GameSystem.FindModule<RPCModule>();
            moduleRPC.Mail.SyncAsync((result) =>
            {
                callBack();
                this.isLoading = false;
            }, (result) =>
            {
                this.isLoading = false;
                Trace.Error("Mail.SyncAsync is Failed:" + result.msg);
            });
        }
    }
}
