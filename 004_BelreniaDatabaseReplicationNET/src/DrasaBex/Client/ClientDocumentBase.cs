/*
 * Holds one replicated document's tables on the client, keyed by integer type id, and routes
 * incoming row patches and full table resyncs to the matching table accessor. Subclasses call
 * RegisterTable for each table before patches arrive. Both apply methods first let every accessor
 * update its rows and collect change-handler calls, then run those calls, so a handler sees the
 * document with the whole patch or resync already in place.
 */
using System;
using System.Collections.Generic;

namespace DrasaBex.Client
{
    public abstract class ClientDocumentBase
    {
        private readonly long docId;
        public long DocId { get { return docId; } }

        private readonly IDatabaseMetadata dbMeta;

        // typeId → 해당 타입의 행을 저장하고 있는 행 액세서.
        private readonly Dictionary<int, IClientDocumentTableAccessor> tables;

        /// <summary>
        /// Receives AssertFail reports for row patches or resyncs that name a type id with no
        /// registered table.
        /// </summary>
        private readonly IDatabaseReplicationClientCallback callback;

        protected ClientDocumentBase(long docId, IDatabaseReplicationClientCallback callback, IDatabaseMetadata dbMeta)
        {
            this.docId = docId;
            this.callback = callback;
            this.dbMeta = dbMeta;

            this.tables = new Dictionary<int, IClientDocumentTableAccessor>();
        }

        protected void RegisterTable(int typeId, IClientDocumentTableAccessor table)
        {
            // Indexer assignment, so registering the same typeId again replaces the earlier
            // accessor instead of throwing.
            tables[typeId] = table;
        }

        // 행 패치 내역을 Document에 적용합니다.
        public void ApplyPatch(DocumentPatch dpatch)
        {
            // A mismatched document id throws before any row is touched, leaving every table
            // unchanged.
            if (docId != dpatch.docId)
            {
                throw new ArgumentException($"엉뚱한 도큐먼트에 대한 DocumentPatch를 적용하려고 하고 있습니다.");
            }

            List<Action> calls = null;

            foreach (var rpatch in dpatch.rowPatches)
            {
                IClientDocumentTableAccessor accessor;
                if (tables.TryGetValue(rpatch.typeId, out accessor))
                {
                    var call = accessor.ApplyPatch_INTERNAL(dpatch.docId, rpatch);
                    if (call != null)
                    {
                        if (calls == null)
                        {
                            calls = new List<Action>();
                        }

                        calls.Add(call);
                    }
                }
                else
                {
                    // Unknown type ids are reported, not thrown; if AssertFail returns, the loop
                    // moves on to the next row patch.
                    callback.AssertFail($"모르는 테이블에 대한 RowPatch가 왔습니다: typeId={rpatch.typeId}");
                }
            }

            if (calls != null)
            {
                foreach (var call in calls)
                {
                    call();
                }
            }
        }

        public void ApplyResync(List<DocumentTableResync> resyncList)
        {
            List<Action> calls = new List<Action>();

            foreach (var resync in resyncList)
            {
                // Checked per entry: when a later entry has the wrong id, earlier tables are
                // already resynced as this throws, and none of the collected handler calls run.
                if (docId != resync.DocId)
                {
                    throw new ArgumentException($"엉뚱한 도큐먼트에 대한 DocumentPatch를 적용하려고 하고 있습니다.");
                }

                IClientDocumentTableAccessor accessor;
                if (tables.TryGetValue(resync.TableTypeId, out accessor))
                {
                    var newCalls = accessor.Resync_INTERNAL(docId, resync.Rows);
                    calls.AddRange(newCalls);
                }
                else
                {
                    callback.AssertFail($"모르는 테이블에 대한 Resync 요청이 왔습니다: typeId={resync.TableTypeId}");
                }
            }

            foreach (var call in calls)
            {
                call();
            }
        }
    }
}
