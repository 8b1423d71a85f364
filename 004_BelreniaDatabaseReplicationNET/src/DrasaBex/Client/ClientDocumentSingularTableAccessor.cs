/*
 * Keeps a table that holds at most one row, replacing it on add, update, delete or resync. Every
 * change builds a fresh row object rather than editing the old one, so the change handler gets
 * distinct before and after objects. Changes take effect at once, but the handler is only wrapped
 * in an Action returned to the caller, which runs it later.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrasaBex.Client
{
    // Singular 테이블 액세서.
    public class ClientDocumentSingularTableAccessor<T> : IClientDocumentTableAccessor
        where T : class, IDocumentSingularRow, new()
    {
        /// <summary>
        /// The single row, or null when the table is empty; TryRead returns it as is.
        /// </summary>
        private T theRow;
        private OnTableChange<T> changeHandler;
        private readonly IDatabaseReplicationClientCallback callback;

        public ClientDocumentSingularTableAccessor(IDatabaseReplicationClientCallback callback)
        {
            this.callback = callback;
        }

        public T TryRead()
        {
            return theRow;
        }

        public void SetChangeHandler(OnTableChange<T> changeHandler)
        {
            this.changeHandler = changeHandler;
        }

        // -- 도우스 제네레이트된 코드에서 사용됨 - 건드리지 말 것.
        public Action ApplyPatch_INTERNAL(long docId, DocumentRowPatch p)
        {
            // Captured before the switch so the handler call can report the row as it was before
            // this patch.
            var prevRow = theRow;

            switch (p.patchType)
            {
                // Add = Insert = Set
                case 'A':
                    // An add onto an existing row is reported; if AssertFail returns, the old row
                    // is still replaced and passed as the handler's before value.
                    if (theRow != null)
                    {
                        callback.AssertFail("SingularTable에 행 추가 통지가 왔는데 이미 행이 있음");
                    }

                    theRow = new T();
                    theRow.BuildFrom_INTERNAL(docId, p.rowId, p.key, new FieldListReader(p.fields));
                    return BuildHandlerCall(prevRow, theRow);

                // Update
                case 'U':
                    if (theRow.RowId != p.rowId)
                    {
                        callback.AssertFail("SingularTable에 행 갱신 통지가 왔는데 이미 있는 행과 rowId가 다름");
                    }

                    theRow = new T();
                    // Update patches carry no key on the wire, so the key is copied from the
                    // previous row.
                    theRow.BuildFrom_INTERNAL(docId, p.rowId, prevRow.Key_INTERNAL, new FieldListReader(p.fields));
                    return BuildHandlerCall(prevRow, theRow);

                // Delete = Remove
                case 'D':
                    if (theRow.RowId != p.rowId)
                    {
                        callback.AssertFail("SingularTable에 행 제거 통지가 왔는데 이미 있는 행과 rowId가 다름");
                    }

                    theRow = null;
                    return BuildHandlerCall(prevRow, theRow);

                default:
                    callback.AssertFail("모르는 RowPatch.patchType: " + p.patchType);
                    // Unknown patch types change nothing and yield no handler call.
                    return null;
            }
        }

        public List<Action> Resync_INTERNAL(long docId, IEnumerable<DocumentRowResync> rows)
        {
            var calls = new List<Action>();

            var prevRow = theRow;
            // SingleOrDefault gives null for an empty resync, meaning the table is now empty, and
            // throws InvalidOperationException if more than one row is sent.
            var newPatch = rows.SingleOrDefault();

            if (newPatch != null)
            {
                if (prevRow == null)
                {
                    var row = new T();
                    row.BuildFrom_INTERNAL(docId, newPatch.RowId, newPatch.Key, new FieldListReader(newPatch.Fields));
                    theRow = row;

                    AddHandlerCall(calls, null, row);
                }
                else
                {
                    // An unchanged row keeps its existing object and queues no handler call;
                    // AreEqual compares row id, key and every field.
                    if (!DatabaseReplicationUtility.AreEqual(theRow, newPatch))
                    {
                        var row = new T();
                        row.BuildFrom_INTERNAL(docId, newPatch.RowId, newPatch.Key, new FieldListReader(newPatch.Fields));
                        theRow = row;

                        AddHandlerCall(calls, prevRow, row);
                    }
                }
            }
            else
            {
                if (prevRow != null)
                {
                    theRow = null;

                    AddHandlerCall(calls, prevRow, null);
                }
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
                // The lambda reads the changeHandler field when it runs, so a handler set in
                // between is the one called; with no handler at build time, null is returned and
                // nothing is queued.
                return () => changeHandler(before, after);
            }
            else
            {
                return null;
            }
        }
    }
}
