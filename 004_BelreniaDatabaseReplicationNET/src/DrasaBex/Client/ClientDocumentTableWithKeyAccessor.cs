/*
 * Adds lookup by row key on top of a plural accessor, keeping a dictionary from key string to the
 * row object the plural accessor currently holds. Every patch and resync is passed to the wrapped
 * accessor, and the key map is updated around that call so it points at the current row object.
 */
using System;
using System.Collections.Generic;

namespace DrasaBex.Client
{
    // Plural 테이블 + Key 액세서.
    public class ClientDocumentPluralTableWithKeyAccessor<T, K> : IClientDocumentTableAccessor
        where T : class, IDocumentRow<K>, new()
    {
        private readonly ClientDocumentPluralTableAccessor<T> impl;
        
        // RowKey가 일치하는 행을 참조합니다.
        private readonly Dictionary<string, T> byKey;

        public ClientDocumentPluralTableWithKeyAccessor(IDatabaseReplicationClientCallback callback)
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

        public T ReadByKey(K key)
        {
            T row = null;
            // Keys are matched by ToString, so an int key 42 finds a row stored with key string
            // "42"; a null key returns null.
            if (key != null) byKey.TryGetValue(key.ToString(), out row);
            return row;
        }

        public void SetChangeHandler(OnTableChange<T> changeHandler)
        {
            impl.SetChangeHandler(changeHandler);
        }

        // -- 도우스 제네레이트된 코드에서 사용됨 - 건드리지 말 것.
        public Action ApplyPatch_INTERNAL(long docId, DocumentRowPatch p)
        {
            // A delete removes the key first, because once the wrapped accessor runs, the row can
            // no longer be read by id.
            if (p.patchType == 'D') // 행 단독 제거 시 먼저 처리
            {
                var row = impl.ReadByRowId(p.rowId);
                if (row != null && row.Key_INTERNAL != null)
                {
                    byKey.Remove(row.Key_INTERNAL);
                }
            }

            var result = impl.ApplyPatch_INTERNAL(docId, p);

            // Update needs this too, because the wrapped accessor swaps in a new row object and
            // the key map must follow it.
            if (p.patchType == 'A' || p.patchType == 'U') // 행 단독 추가 또는 갱신 시 후처리
            {
                var row = impl.ReadByRowId(p.rowId);
                if (row != null && row.Key_INTERNAL != null)
                {
                    byKey[row.Key_INTERNAL] = row;
                }
            }

            return result;
        }

        public List<Action> Resync_INTERNAL(long docId, IEnumerable<DocumentRowResync> rows)
        {
            var result = impl.Resync_INTERNAL(docId, rows);

            // Rebuilt from the resynced rows after the wrapped accessor has chosen the reused or
            // new object for each id.
            byKey.Clear();
            foreach (var row in rows)
            {
                if (row.Key != null)
                {
                    byKey[row.Key] = impl.ReadByRowId(row.RowId);
                }
            }

            return result;
        }

        public int KeyCount_INTERNAL()
        {
            return byKey.Count;
        }
        // --
    }
}
