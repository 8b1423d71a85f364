/*
 * Test rows and a document built on the DrasaBex client replication types. TestRow keeps the
 * document and row ids set when a row is registered or built. Each subclass reads its fields by
 * position from a FieldListReader and exports them in the same order. TestDocument registers a
 * singular account table, a keyed money table and a deque chat table under type ids 1, 2 and 3,
 * and TestCallback records failures instead of throwing.
 */
using System;
using System.Collections.Generic;
using DrasaBex;
using DrasaBex.Client;

namespace Tests.Replication004
{
	// A document and rows made the way 002's protocol documents (UserDocument) and generated rows are.
	public abstract class TestRow : IRow
	{
		/// <summary>
		/// -1 and long.MinValue mark a row that no document has registered yet.
		/// </summary>
		private long docId = -1;
		private long rowId = long.MinValue;

		public long DocId { get { return docId; } }
		public long RowId { get { return rowId; } }
		public virtual string Key_INTERNAL { get { return null; } }

		/// <summary>
		/// Rows on the client cannot be changed or deleted from here; both calls throw.
		/// </summary>
		public void MarkAsChanged(string changeReason) { throw new InvalidOperationException(); }
		public void Delete(string deleteReason) { throw new InvalidOperationException(); }

		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor) { }

		void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
		{
			this.docId = docId;
			this.rowId = rowId;
		}

		/// <summary>
		/// Building a row first registers its ids, then lets the subclass read its fields; the key
		/// is passed on so a keyed row can take it.
		/// </summary>
		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			BuildFieldFrom(key, reader);
		}

		object[] IRow.ExportFieldList_INTERNAL() { return ExportFields(); }

		protected abstract void BuildFieldFrom(string key, FieldListReader reader);
		protected abstract object[] ExportFields();
	}

	public class AccountRow : TestRow, IDocumentSingularRow
	{
		public string userName;
		public int level;
		public bool vip;
		public double rate;
		public long? lastLogin;

		protected override void BuildFieldFrom(string key, FieldListReader reader)
		{
			// Field indexes 0 to 4 follow the order that ExportFields returns. Only lastLogin may
			// be absent and is read as a nullable long.
			userName = reader.GetClassOrThrow<string>(0);
			level = reader.GetStructOrThrow<int>(1);
			vip = reader.GetStructOrThrow<bool>(2);
			rate = reader.GetStructOrThrow<double>(3);
			lastLogin = reader.GetNullableStruct<long>(4);
		}

		protected override object[] ExportFields() { return new object[] { userName, level, vip, rate, lastLogin }; }
	}

	public class MoneyRow : TestRow, IDocumentRow<string>
	{
		public string type;
		public long amount;

		/// <summary>
		/// The money type is the row key and not a field: BuildFieldFrom takes it from the key and
		/// ExportFields leaves it out, so the field list holds only amount.
		/// </summary>
		public override string Key_INTERNAL { get { return type; } }

		protected override void BuildFieldFrom(string key, FieldListReader reader)
		{
			type = key;
			amount = reader.GetStructOrThrow<long>(0);
		}

		protected override object[] ExportFields() { return new object[] { amount }; }
	}

	public class ChatRow : TestRow, IDocumentDequeRow
	{
		public string text;

		protected override void BuildFieldFrom(string key, FieldListReader reader) { text = reader.GetClassOrThrow<string>(0); }
		protected override object[] ExportFields() { return new object[] { text }; }
	}

	public class TestCallback : IDatabaseReplicationClientCallback
	{
		public readonly List<string> Failures = new List<string>();

		/// <summary>
		/// Failures are collected so a test can count them after a bad patch.
		/// </summary>
		public void AssertFail(string message) { Failures.Add(message); }
	}

	public class TestDocument : ClientDocumentBase
	{
		public const int AccountTypeId = 1, MoneyTypeId = 2, ChatTypeId = 3;

		public readonly ClientDocumentSingularTableAccessor<AccountRow> Account;
		public readonly ClientDocumentPluralTableWithKeyAccessor<MoneyRow, string> Money;
		public readonly ClientDocumentDequeTableAccessor<ChatRow> Chat;

		/// <summary>
		/// Each accessor gets the same callback and is registered under its type id, which is how
		/// patches and resyncs find their table.
		/// </summary>
		public TestDocument(long docId, IDatabaseReplicationClientCallback callback) : base(docId, callback, null)
		{
			Account = new ClientDocumentSingularTableAccessor<AccountRow>(callback);
			Money = new ClientDocumentPluralTableWithKeyAccessor<MoneyRow, string>(callback);
			Chat = new ClientDocumentDequeTableAccessor<ChatRow>(callback);

			RegisterTable(AccountTypeId, Account);
			RegisterTable(MoneyTypeId, Money);
			RegisterTable(ChatTypeId, Chat);
		}

		/// <summary>
		/// patchType is a char; the tests use 'A', 'U' and 'D' to add, update and delete a row.
		/// </summary>
		public static DocumentRowPatch Row(char patchType, int typeId, long rowId, string key, params object[] fields)
		{
			return new DocumentRowPatch { patchType = patchType, typeId = typeId, rowId = rowId, key = key, fields = fields };
		}

		public static DocumentRowResync Resync(long rowId, string key, params object[] fields)
		{
			return new DocumentRowResync { RowId = rowId, Key = key, Fields = fields };
		}
	}
}
