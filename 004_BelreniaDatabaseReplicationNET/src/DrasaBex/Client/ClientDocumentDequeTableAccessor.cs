/*
 * Exposes a deque-type table through a wrapped plural accessor: reads, change-handler
 * registration, patches and resyncs are all forwarded to it unchanged, so stored rows, handler
 * calls and the null result for a missing row id behave exactly as in the plural accessor.
 */
using System;
using System.Collections.Generic;

namespace DrasaBex.Client
{
    // Deque 테이블 액세서.
    public class ClientDocumentDequeTableAccessor<T> : IClientDocumentTableAccessor
        where T : class, IDocumentDequeRow, new()
    {
        private readonly ClientDocumentPluralTableAccessor<T> impl;
        
        // RowKey가 일치하는 행을 참조합니다.
        private readonly Dictionary<string, T> byKey;

        public ClientDocumentDequeTableAccessor(IDatabaseReplicationClientCallback callback)
        {
            impl = new ClientDocumentPluralTableAccessor<T>(callback);
            byKey = new Dictionary<string, T>();
        }

        public List<T> ReadAll()
        {
            return impl.ReadAll();
        }

        public T ReadByRowId(long rowId)
        {
            return impl.ReadByRowId(rowId);
        }

        public void SetChangeHandler(OnTableChange<T> changeHandler)
        {
            impl.SetChangeHandler(changeHandler);
        }

        // -- 도우스 제네레이트된 코드에서 사용됨 - 건드리지 말 것.
        public Action ApplyPatch_INTERNAL(long docId, DocumentRowPatch p)
        {
            // Returns the plural accessor's pending handler call, or null when no handler is set
            // or the patch type is unknown.
            return impl.ApplyPatch_INTERNAL(docId, p);
        }

        public List<Action> Resync_INTERNAL(long docId, IEnumerable<DocumentRowResync> rows)
        {
            return impl.Resync_INTERNAL(docId, rows);
        }

        public int KeyCount_INTERNAL()
        {
            return byKey.Count;
        }
        // --
    }
}
