/*
 * Stores a multi-row table on the client as a dictionary from row id to row object. Patches add,
 * replace or remove one row by id, while a resync rebuilds the whole dictionary from the server's
 * full row list and works out which rows were added, changed or dropped. Each change returns a
 * deferred change-handler call instead of invoking it, so the document can run all handlers after
 * every table is updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrasaBex.Client
{
    // Plural 테이블 액세서.
    public class ClientDocumentPluralTableAccessor<T> : IClientDocumentTableAccessor
        where T : class, IDocumentRow, new()
    {
        /// <summary>
        /// Not readonly because Resync_INTERNAL swaps in a new dictionary.
        /// </summary>
        private Dictionary<long, T> byId;
        private OnTableChange<T> changeHandler;
        private readonly IDatabaseReplicationClientCallback callback;

        public ClientDocumentPluralTableAccessor(IDatabaseReplicationClientCallback callback)
        {
            byId = new Dictionary<long, T>();
            this.callback = callback;
        }

        public List<T> ReadAll()
        {
            // ToList copies the values, so the returned list does not change as later patches
            // arrive; its order follows the dictionary and is not specified.
            return byId.Values.ToList();
        }

        public T ReadByRowId(long rowId)
        {
            T t;
            byId.TryGetValue(rowId, out t);
            return t;
        }

        public void SetChangeHandler(OnTableChange<T> changeHandler)
        {
            this.changeHandler = changeHandler;
        }

        // -- 도우스 제네레이트된 코드에서 사용됨 - 건드리지 말 것.
        public Action ApplyPatch_INTERNAL(long docId, DocumentRowPatch p)
        {
            T prevRow;
            // prevRow is null when no row has this id; each case checks that against what its
            // patch type expects.
            byId.TryGetValue(p.rowId, out prevRow);

            switch (p.patchType)
            {
                // Add = Insert
                case 'A':
                    if (prevRow != null)
                    {
                        callback.AssertFail("행 추가 통지가 왔는데 이미 rowId가 같은 행이 존재함");
                    }

                    var t1 = new T();
                    t1.BuildFrom_INTERNAL(docId, p.rowId, p.key, new FieldListReader(p.fields));
                    byId[p.rowId] = t1;
                    return BuildHandlerCall(null, t1);

                // Update
                case 'U':
                    if (prevRow == null)
                    {
                        callback.AssertFail("행 갱신 통지가 왔는데 rowId가 같은 행이 없음");
                    }

                    var t2 = new T();
                    // The key comes from the previous row because update patches do not carry one.
                    t2.BuildFrom_INTERNAL(docId, p.rowId, prevRow.Key_INTERNAL, new FieldListReader(p.fields));
                    byId[p.rowId] = t2;
                    return BuildHandlerCall(prevRow, t2);

                // Delete = Remove
                case 'D':
                    if (prevRow == null)
                    {
                        callback.AssertFail("행 제거 통지가 왔는데 rowId가 같은 행이 없음");
                    }

                    byId.Remove(p.rowId);
                    return BuildHandlerCall(prevRow, null);

                default:
                    callback.AssertFail("모르는 RowPatch.patchType: " + p.patchType);
                    return null;
            }
        }

        public List<Action> Resync_INTERNAL(long docId, IEnumerable<DocumentRowResync> rows)
        {
            // The old dictionary is set aside and each matched row is removed from it, so whatever
            // remains after the loop is a row the server no longer has.
            var prevRowById = this.byId;
            byId = new Dictionary<long, T>();

            var calls = new List<Action>();

            foreach (var rr in rows)
            {
                // 기존 행을 조회합니다.
                T prevRow;
                prevRowById.TryGetValue(rr.RowId, out prevRow);

                if (prevRow == null)
                {
                    // 새로 추가되었습니다.
                    var row = new T();
                    row.BuildFrom_INTERNAL(docId, rr.RowId, rr.Key, new FieldListReader(rr.Fields));
                    // Add throws ArgumentException if rows repeats a RowId, because the repeat
                    // finds no previous row and lands here again.
                    byId.Add(rr.RowId, row);

                    AddHandlerCall(calls, null, row);
                }
                else
                {
                    // 기존 행 - 변경되지 않았으면 기존 행 객체를 그대로 재사용합니다.
                    if (DatabaseReplicationUtility.AreEqual(prevRow, rr))
                    {
                        // Reusing the same object keeps references held by callers pointing at the
                        // live row and queues no handler call.
                        byId.Add(rr.RowId, prevRow);
                        prevRowById.Remove(rr.RowId);
                    }
                    else
                    {
                        var row = new T();
                        row.BuildFrom_INTERNAL(docId, rr.RowId, rr.Key, new FieldListReader(rr.Fields));
                        byId.Add(rr.RowId, row);

                        prevRowById.Remove(rr.RowId);

                        AddHandlerCall(calls, prevRow, row);
                    }
                }
            }

            // Example: old rows 1, 2, 3 and resync rows 2 (same), 3 (changed), 4 give calls (old3,
            // new3), (null, new4), then (old1, null).
            foreach (var prevRow in prevRowById)
            {
                AddHandlerCall(calls, prevRow.Value, null);
            }

            return calls;
        }

        private void AddHandlerCall(List<Action> calls, T before, T after)
        {
            var call = BuildHandlerCall(before, after);
            if (call != null)
            {
                calls.Add(call);
            }
        }

        private Action BuildHandlerCall(T before, T after)
        {
            if (changeHandler != null)
            {
                return () => changeHandler(before, after);
            }
            else
            {
                return null;
            }
        }
    }
}
