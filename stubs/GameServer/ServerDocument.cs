// Stands in for the game server: its copy of one client document (004's replication, server side). Rows are kept
// as 004 sends them (table type id, row id, key, field list); changes are collected as row patches until taken.
using System.Collections.Generic;
using System.Linq;
using DrasaBex;

namespace GameServer
{
    public class ServerDocument
    {
        public class Row
        {
            public int TypeId;
            public long RowId;
            public string Key;
            public object[] Fields;
        }

        public readonly long DocId;
        private readonly List<Row> rows = new List<Row>();
        private readonly List<DocumentRowPatch> pending = new List<DocumentRowPatch>();
        private readonly List<int> typeIds = new List<int>(); // every table a row was added to: in the resync even when emptied
        private long lastRowId;

        public ServerDocument(long docId)
        {
            DocId = docId;
        }

        // The table's rows in the order they were added.
        public List<Row> Table(int typeId)
        {
            return rows.Where(r => r.TypeId == typeId).ToList();
        }

        public Row Find(int typeId, string key)
        {
            return rows.FirstOrDefault(r => r.TypeId == typeId && r.Key == key);
        }

        public Row Add(int typeId, string key, params object[] fields)
        {
            var row = new Row { TypeId = typeId, RowId = ++lastRowId, Key = key, Fields = fields };
            rows.Add(row);
            if (!typeIds.Contains(typeId))
            {
                typeIds.Add(typeId);
            }
            pending.Add(Patch('A', row));
            return row;
        }

        public void Update(Row row, params object[] fields)
        {
            row.Fields = fields;
            pending.Add(Patch('U', row));
        }

        public void Delete(Row row)
        {
            rows.Remove(row);
            pending.Add(Patch('D', row));
        }

        // The changes since the last call, as one patch.
        public DocumentPatch TakePatch()
        {
            var patch = new DocumentPatch(DocId, new List<DocumentRowPatch>(pending));
            pending.Clear();
            return patch;
        }

        // The changes pending now, and dropping those made after (a refused request's; others' changes stay for the next answer).
        public int PendingCount
        {
            get { return pending.Count; }
        }

        public void DropPatchSince(int count)
        {
            pending.RemoveRange(count, pending.Count - count);
        }

        // The whole document, one resync per table (what a client gets after login); pending changes are in it.
        public List<DocumentTableResync> Resync()
        {
            pending.Clear();
            var tables = new List<DocumentTableResync>();
            foreach (int typeId in typeIds)
            {
                var table = new DocumentTableResync();
                table.DocId = DocId;
                table.TableTypeId = typeId;
                table.Rows = Table(typeId).Select(r => new DocumentRowResync { RowId = r.RowId, Key = r.Key, Fields = r.Fields }).ToList();
                tables.Add(table);
            }
            return tables;
        }

        private static DocumentRowPatch Patch(char patchType, Row row)
        {
            var patch = new DocumentRowPatch();
            patch.patchType = patchType;
            patch.typeId = row.TypeId;
            patch.rowId = row.RowId;
            patch.key = row.Key;
            patch.fields = row.Fields;
            return patch;
        }
    }
}
