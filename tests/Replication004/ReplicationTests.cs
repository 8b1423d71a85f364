/*
 * Replication tests that drive a TestDocument with id 7 directly, with no network. Resyncs and
 * patches are built with the Table, Row and Resync helpers and applied, then the tables are read
 * back through their accessors and change handlers. xUnit creates a new instance for each test, so
 * the constructor gives every test a fresh document and callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DrasaBex;
using Xunit;
using Assert = Xunit.Assert;
using static Tests.Replication004.TestDocument;

namespace Tests.Replication004
{
	public class ReplicationTests
	{
		private readonly TestCallback callback = new TestCallback();
		private readonly TestDocument doc;

		public ReplicationTests()
		{
			doc = new TestDocument(7, callback);
		}

		/// <summary>
		/// Wraps the rows into a resync of one table of document 7; the type id chooses which
		/// registered table receives them.
		/// </summary>
		private static DocumentTableResync Table(int typeId, params DocumentRowResync[] rows)
		{
			return new DocumentTableResync { DocId = 7, TableTypeId = typeId, Rows = new List<DocumentRowResync>(rows) };
		}

		[Fact]
		public void ResyncFillsTheDocumentsTables()
		{
			doc.ApplyResync(new List<DocumentTableResync> {
				Table(AccountTypeId, Resync(1, null, "kim", 3, false, 0.5, null)),
				Table(MoneyTypeId, Resync(2, "gold", 100L), Resync(3, "gem", 5L)),
			});

			Assert.Equal("kim", doc.Account.TryRead().userName);
			Assert.Equal(2, doc.Money.ReadAll().Count);
			Assert.Equal(5L, doc.Money.ReadByKey("gem").amount);
		}

		[Fact]
		public void PatchInsertsUpdatesAndRemovesRowsAndCallsTheChangeHandler()
		{
			var changes = new List<Tuple<MoneyRow, MoneyRow>>();
			doc.Money.SetChangeHandler((before, after) => changes.Add(Tuple.Create(before, after)));

			// The first patch adds gold and gem (changes 0 and 1). The second updates row 10 to
			// 150 and deletes row 11, giving change 2 (100 before, 150 after) and change 3 (gem
			// before, null after). The update and the delete carry a null key, so rows are found
			// by row id.
			doc.ApplyPatch(new DocumentPatch(7, new List<DocumentRowPatch> { Row('A', MoneyTypeId, 10, "gold", 100L), Row('A', MoneyTypeId, 11, "gem", 5L) }));
			doc.ApplyPatch(new DocumentPatch(7, new List<DocumentRowPatch> { Row('U', MoneyTypeId, 10, null, 150L), Row('D', MoneyTypeId, 11, null) }));

			Assert.Equal(150L, doc.Money.ReadByKey("gold").amount);
			Assert.Null(doc.Money.ReadByKey("gem"));
			Assert.Equal(4, changes.Count);
			Assert.Equal(100L, changes[2].Item1.amount);
			Assert.Equal(150L, changes[2].Item2.amount);
			Assert.Equal("gem", changes[3].Item1.type);
			Assert.Null(changes[3].Item2);
		}

		[Fact]
		public void SingularDequeAndKeyedAccessorsReadWhatWasPatched()
		{
			// One patch covers three table kinds. The account row is added and then updated in the
			// same list, so the read sees level 4; chat rows are read back by row id, and the
			// keyed money row reports the row id it was added under.
			doc.ApplyPatch(new DocumentPatch(7, new List<DocumentRowPatch> {
				Row('A', AccountTypeId, 1, null, "kim", 3, false, 0.5, null),
				Row('U', AccountTypeId, 1, null, "kim", 4, true, 0.5, null),
				Row('A', ChatTypeId, 20, null, "hello"),
				Row('A', ChatTypeId, 21, null, "bye"),
				Row('A', MoneyTypeId, 10, "gold", 100L),
			}));

			Assert.Equal(4, doc.Account.TryRead().level);
			Assert.Equal(2, doc.Chat.ReadAll().Count);
			Assert.Equal("bye", doc.Chat.ReadByRowId(21).text);
			Assert.Equal(10, doc.Money.ReadByKey("gold").RowId);
		}

		[Fact]
		public void PatchWrittenByTheServerUtilityIsReadBackByTheClient()
		{
			// The patch is serialized with BinaryWriterForCpp and read back with
			// BinaryReaderForCpp from a copy of the bytes. The export must then equal the sent
			// fields, the long lastLogin included.
			var sent = new DocumentPatch(7, new List<DocumentRowPatch> { Row('A', AccountTypeId, 1, null, "kim", 3, true, 0.25, 1234567890123L) });
			var stream = new MemoryStream();
			using (var w = new BinaryWriterForCpp(stream))
			{
				sent.Serialize(w);
			}

			doc.ApplyPatch(new DocumentPatch(new BinaryReaderForCpp(new MemoryStream(stream.ToArray()))));

			var account = doc.Account.TryRead();
			Assert.Equal(new object[] { "kim", 3, true, 0.25, 1234567890123L }, ((IRow)account).ExportFieldList_INTERNAL());
		}

		[Fact]
		public void ResyncKeepsUnchangedRowsAndReportsOnlyChangedOnes()
		{
			doc.ApplyResync(new List<DocumentTableResync> { Table(MoneyTypeId, Resync(2, "gold", 100L), Resync(3, "gem", 5L)) });
			var gold = doc.Money.ReadByKey("gold");
			var changes = new List<Tuple<MoneyRow, MoneyRow>>();
			doc.Money.SetChangeHandler((before, after) => changes.Add(Tuple.Create(before, after)));

			// The second resync keeps gold, drops gem and adds silver. Gold stays the same object,
			// and only two changes are reported: the silver add first, then the gem removal.
			doc.ApplyResync(new List<DocumentTableResync> { Table(MoneyTypeId, Resync(2, "gold", 100L), Resync(4, "silver", 1L)) });

			Assert.Same(gold, doc.Money.ReadByKey("gold"));
			Assert.Null(doc.Money.ReadByKey("gem"));
			Assert.Equal(2, changes.Count);
			Assert.Equal("silver", changes[0].Item2.type);
			Assert.Equal("gem", changes[1].Item1.type);
		}

		[Fact]
		public void PatchForAnUnknownTableIsReportedAndOneForAnotherDocumentIsRefused()
		{
			// Type id 99 belongs to no registered table, so that row is reported through
			// callback.AssertFail rather than thrown. A patch for document 8 throws, because this
			// document is 7.
			doc.ApplyPatch(new DocumentPatch(7, new List<DocumentRowPatch> { Row('A', 99, 1, null, 1) }));

			Assert.Single(callback.Failures);
			Assert.Throws<ArgumentException>(() => doc.ApplyPatch(new DocumentPatch(8, new List<DocumentRowPatch>())));
		}

		[Fact]
		public void BrokenFieldTypeInTheStreamIsRefused()
		{
			// RowId, no key, one field whose type byte (9) is no known type.
			var r = new BinaryReaderForCpp(new MemoryStream(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 9 }));
			Assert.Throws<ArgumentException>(() => new DocumentRowResync(r));
		}
	}
}
