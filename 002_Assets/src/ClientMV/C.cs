/*
 * Defines row types for a document-table store. Each class holds one row's fields, loads them from
 * a FieldListReader by column index, exports them to an object array in that same index order, and
 * describes each column through GetFieldInfo. A table first gives a row its accessor and its
 * document and row ids through the explicit IRow members, and only then do DocId, RowId,
 * MarkAsChanged and Delete work. TrialRow's key is always empty, the shop, shop item and season
 * rows use a string field as the key, and the two friend rows use a decimal user id. Wrapped
 * values such as dates, lists and timestamps are stored as their raw int, long or string values.
 */
using DrasaBex;

namespace ClientMV
{
	namespace Protocol
	{
		/// <summary>
		/// Row of a singular table: Key_INTERNAL always returns the empty string, and
		/// BuildFrom_INTERNAL asserts that the incoming key is empty too.
		/// </summary>
		public class TrialRow : IDocumentSingularRow, IRow
		{
			/// <summary>
			/// -1 means the row is not registered yet; the DocId and RowId getters assert docId
			/// &gt;= 0, so reading either before RegisterToDocument_INTERNAL trips that assertion.
			/// </summary>
			private long docId = -1;
			/// <summary>
			/// Stays at long.MinValue until registration or CreateDummyFromLog sets it; RowId's
			/// getter checks docId rather than this field, so a dummy row with a real rowId still
			/// fails that getter.
			/// </summary>
			private long rowId = -9223372036854775808;
			
			public EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderTrial> resetDate;
			public string opponentDecks;
			
			/// <summary>
			/// Set only through IRow.RegisterTableAccessor_INTERNAL; while it is null,
			/// MarkAsChanged and Delete throw InvalidOperationException.
			/// </summary>
			private ITableAccessorForRow<TrialRow> accessor;
			
			public TrialRow()
			{
			}
			
			
			public   TrialRow( EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderTrial>resetDate, string opponentDecks )
			{
				this.resetDate = resetDate;
				this.opponentDecks = opponentDecks;
			}

			

			public   long DocId { get { Assert.IsTrue( docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다." ); return docId; } }
			/// <summary>
			/// Guards on docId rather than rowId, so RowId becomes readable at the same moment as
			/// DocId.
			/// </summary>
			public   long RowId { get { Assert.IsTrue( docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다." ); return rowId; } }
			public   string Key_INTERNAL { get { return string.Empty; } }
			/// <summary>
			/// The cast throws InvalidCastException if the table passes an accessor typed for
			/// another row class.
			/// </summary>
			void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor) { this.accessor = (ITableAccessorForRow<TrialRow>)accessor; }
						
			
			/// <summary>
			/// Passes this row and the reason to the accessor, which decides what marking a change
			/// does.
			/// </summary>
			public void MarkAsChanged( string changeReason )
			{
				if ( accessor == null )
					throw new System.InvalidOperationException( "이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다." );
				accessor.MarkAsChanged( this, changeReason );
			}
			
			/// <summary>
			/// Passes the delete request and its reason to the accessor; a row built only by
			/// CreateDummyFromLog has no accessor, so it throws here.
			/// </summary>
			public void Delete( string deleteReason )
			{
				if ( accessor == null )
					throw new System.InvalidOperationException( "이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다." );
				accessor.Delete( this, deleteReason );
			}
			
			void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
			{
				// Registration requires a positive docId, while the getters accept zero; a
				// registered row therefore has a docId of at least 1.
				Assert.IsTrue( docId > 0 );
				
				this.docId = docId;
				this.rowId = rowId;
			}

			
			/// <summary>
			/// The key is ignored because this row's key is fixed as empty. A null reader leaves
			/// both fields at their current values.
			/// </summary>
			void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
			{
				if ( reader != null )
				{
					// Column 0 holds the date as its raw int; GetStructOrThrow makes a missing
					// value throw instead of falling back to a default.
					resetDate = EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderTrial>.FromRawValue( reader.GetStructOrThrow<int>( 0 ) );
					opponentDecks = reader.GetClassOrThrow<string>( 1 );
				}
			}

			void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
			{
				// Registration runs before the fields are loaded, so the ids are already set if a
				// reader call later throws.
				Assert.IsTrue( key == string.Empty, "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다." );
				( this as IRow ).RegisterToDocument_INTERNAL( docId, rowId);
				BuildFieldFrom_INTERNAL( key, reader );
			}

			object[] IRow.ExportFieldList_INTERNAL()
			{
				// Slot positions match the reader indices in BuildFieldFrom_INTERNAL and the cases
				// in GetFieldInfo; changing one without the others breaks the round trip.
				object[] arr = new object[2];
				arr[0] = this.resetDate.RawValue;

				// opponentDecks is required; a null value trips this assertion instead of being
				// stored.
				Assert.IsNotNull( opponentDecks, "opponentDecks: null이어서는 안 되는 타입입니다." );
				arr[1] = this.opponentDecks;
				return arr;
			}

			/// <summary>
			/// Builds a detached row for reading logged data. Only rowId and the fields are set:
			/// docId stays -1 and no accessor is attached, so DocId, RowId, MarkAsChanged and
			/// Delete all fail on the result.
			/// </summary>
			public static TrialRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
			{
				var row = new TrialRow();
				row.rowId = rowId;
				row.BuildFieldFrom_INTERNAL( key, reader );
				return row;
			}

			/// <summary>
			/// Maps a column index to its name and type; any index other than 0 or 1 throws
			/// ArgumentException.
			/// </summary>
			public static DBFieldInfo GetFieldInfo(int index)
			{
				switch(index)
				{
				case 0:
					return new DBFieldInfo( "resetDate", typeof( EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderTrial> ) );
				case 1:
					return new DBFieldInfo( "opponentDecks", typeof( string ) );
				default:
					throw new System.ArgumentException();
				}
			}
		}

/// <summary>
/// Keyed by shopType, which is not an exported column and arrives only through the key argument
/// when the row is loaded.
/// </summary>
public class ShopRow : IDocumentRow<string>, IRow
		{
			private long docId = -1;
			private long rowId = -9223372036854775808;
			
			public long shopId;
			public EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderShop> startDate;
			public string catalog;
			/// <summary>
			/// Starts as an empty list parsed from "[]", so a row made with the parameterless
			/// constructor still exports a non-null list.
			/// </summary>
			public EvtaRel.ListField<string> itemsInData = EvtaRel.ListField<string>.FromRawValue( "[]" );
			public int refreshCount;
			/// <summary>
			/// Nullable column: it is read with GetNullableStruct and exported as a boxed int?,
			/// which may be null.
			/// </summary>
			public int? userLevel;
			public string shopType;
			
			private ITableAccessorForRow<ShopRow> accessor;
			
			public ShopRow()
			{
			}
			
			
			/// <summary>
			/// Parameter order differs from column order: shopType, the key, comes first, and
			/// itemsInData comes last although it is column 6.
			/// </summary>
			public   ShopRow( string shopType, long shopId, EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderShop>startDate, string catalog, int refreshCount, int? userLevel, EvtaRel.ListField<string>itemsInData )
			{
				this.shopType = shopType;
				this.shopId = shopId;
				this.startDate = startDate;
				this.catalog = catalog;
				this.refreshCount = refreshCount;
				this.userLevel = userLevel;
				this.itemsInData = itemsInData;
			}

			

			public   long DocId { get { Assert.IsTrue( docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다." ); return docId; } }
			public   long RowId { get { Assert.IsTrue( docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다." ); return rowId; } }
			/// <summary>
			/// Returns shopType directly, so a null shopType gives a null key.
			/// </summary>
			public   string Key_INTERNAL { get { return this.shopType; } }
			void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor) { this.accessor = (ITableAccessorForRow<ShopRow>)accessor; }
						
			
			public void MarkAsChanged( string changeReason )
			{
				if ( accessor == null )
					throw new System.InvalidOperationException( "이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다." );
				accessor.MarkAsChanged( this, changeReason );
			}
			
			public void Delete( string deleteReason )
			{
				if ( accessor == null )
					throw new System.InvalidOperationException( "이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다." );
				accessor.Delete( this, deleteReason );
			}
			
			void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
			{
				Assert.IsTrue( docId > 0 );
				
				this.docId = docId;
				this.rowId = rowId;
			}

			
			void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
			{
				// The key is copied into shopType before the reader check, so the row gets its key
				// even when the reader is null.
				this.shopType = key;
				if ( reader != null )
				{
					shopId = reader.GetStructOrThrow<long>( 0 );
					startDate = EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderShop>.FromRawValue( reader.GetStructOrThrow<int>( 1 ) );
					catalog = reader.GetClassOrThrow<string>( 2 );
					// Column 3 is skipped: reads go 0, 1, 2, then 4, 5, 6, which matches the
					// export and GetFieldInfo below.
					refreshCount = reader.GetStructOrThrow<int>( 4 );
					userLevel = reader.GetNullableStruct<int>( 5 );
					// A missing list column falls back to "[]", so an absent value loads as an
					// empty list instead of throwing.
					itemsInData = EvtaRel.ListField<string>.FromRawValue( reader.GetClassOrDefault<string>( 6, "[]" ) );
				}
			}

			/// <summary>
			/// Unlike TrialRow, no key assertion is made here; any string, including the empty one,
			/// becomes shopType.
			/// </summary>
			void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
			{
				( this as IRow ).RegisterToDocument_INTERNAL( docId, rowId);
				BuildFieldFrom_INTERNAL( key, reader );
			}

			object[] IRow.ExportFieldList_INTERNAL()
			{
				// Seven slots for columns 0 to 6; slot 3 is never written and stays null.
				object[] arr = new object[7];
				arr[0] = this.shopId;
				arr[1] = this.startDate.RawValue;

				Assert.IsNotNull( catalog, "catalog: null이어서는 안 되는 타입입니다." );
				arr[2] = this.catalog;
				arr[4] = this.refreshCount;
				// A null int? boxes to a plain null in the array.
				arr[5] = this.userLevel;

				Assert.IsNotNull( itemsInData, "itemsInData: null이어서는 안 되는 타입입니다." );
				arr[6] = this.itemsInData.RawValue;
				return arr;
			}

			/// <summary>
			/// Gives the same detached result as TrialRow's version, except that the key argument
			/// also fills shopType.
			/// </summary>
			public static ShopRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
			{
				var row = new ShopRow();
				row.rowId = rowId;
				row.BuildFieldFrom_INTERNAL( key, reader );
				return row;
			}

			public static DBFieldInfo GetFieldInfo(int index)
			{
				switch(index)
				{
				case 0:
					return new DBFieldInfo( "shopId", typeof( long ) );
				case 1:
					return new DBFieldInfo( "startDate", typeof( EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderShop> ) );
				case 2:
					return new DBFieldInfo( "catalog", typeof( string ) );
				// There is no case 3, so GetFieldInfo(3) throws ArgumentException like any unknown
				// index.
				case 4:
					return new DBFieldInfo( "refreshCount", typeof( int ) );
				case 5:
					return new DBFieldInfo( "userLevel", typeof( int? ) );
				case 6:
					// The third argument gives the same "[]" default that loading uses for a
					// missing value.
					return new DBFieldInfo( "itemsInData", typeof( EvtaRel.ListField<string> ), EvtaRel.ListField<string>.FromRawValue( "[]" ) );
				default:
					throw new System.ArgumentException();
				}
			}
		}

/// <summary>
/// Keyed by itemName; shopName is stored as an ordinary column.
/// </summary>
public class ShopItemRow : IDocumentRow<string>, IRow
		{
			private long docId = -1;
			private long rowId = -9223372036854775808;
			
			public string shopName;
			public EvtaRel.ParcelInput parcelInput;
			public int availableCount;
			/// <summary>
			/// Timestamp is a struct, since it also appears as Timestamp?. It is stored as its raw
			/// long through RawValue and rebuilt with Timestamp.FromRawValue.
			/// </summary>
			public DrasaBex.Timestamp nextAvailableTime;
			public string itemName;
			
			private ITableAccessorForRow<ShopItemRow> accessor;
			
			public ShopItemRow()
			{
			}
			
			
			public   ShopItemRow( string itemName, string shopName, EvtaRel.ParcelInput parcelInput, int availableCount, DrasaBex.Timestamp nextAvailableTime )
			{
				this.itemName = itemName;
				this.shopName = shopName;
				this.parcelInput = parcelInput;
				this.availableCount = availableCount;
				this.nextAvailableTime = nextAvailableTime;
			}

			

			public   long DocId { get { Assert.IsTrue( docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다." ); return docId; } }
			public   long RowId { get { Assert.IsTrue( docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다." ); return rowId; } }
			public   string Key_INTERNAL { get { return this.itemName; } }
			void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor) { this.accessor = (ITableAccessorForRow<ShopItemRow>)accessor; }
						
			
			public void MarkAsChanged( string changeReason )
			{
				if ( accessor == null )
					throw new System.InvalidOperationException( "이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다." );
				accessor.MarkAsChanged( this, changeReason );
			}
			
			public void Delete( string deleteReason )
			{
				if ( accessor == null )
					throw new System.InvalidOperationException( "이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다." );
				accessor.Delete( this, deleteReason );
			}
			
			void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
			{
				Assert.IsTrue( docId > 0 );
				
				this.docId = docId;
				this.rowId = rowId;
			}

			
			void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
			{
				// itemName is taken from the key argument before the reader check, the same way
				// ShopRow sets shopType.
				this.itemName = key;
				if ( reader != null )
				{
					shopName = reader.GetClassOrThrow<string>( 0 );
					// parcelInput is stored as a raw string; because GetClassOrThrow is used, a
					// missing column throws.
					parcelInput = EvtaRel.ParcelInput.FromRawValue( reader.GetClassOrThrow<string>( 1 ) );
					availableCount = reader.GetStructOrThrow<int>( 2 );
					nextAvailableTime = DrasaBex.Timestamp.FromRawValue( reader.GetStructOrThrow<long>( 3 ) );
				}
			}

			void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
			{
				( this as IRow ).RegisterToDocument_INTERNAL( docId, rowId);
				BuildFieldFrom_INTERNAL( key, reader );
			}

			object[] IRow.ExportFieldList_INTERNAL()
			{
				// Four slots with no gaps, one for each of columns 0 to 3.
				object[] arr = new object[4];

				Assert.IsNotNull( shopName, "shopName: null이어서는 안 되는 타입입니다." );
				arr[0] = this.shopName;

				// parcelInput is null-checked before RawValue is read; nextAvailableTime is a
				// struct and has no null case.
				Assert.IsNotNull( parcelInput, "parcelInput: null이어서는 안 되는 타입입니다." );
				arr[1] = this.parcelInput.RawValue;
				arr[2] = this.availableCount;
				arr[3] = this.nextAvailableTime.RawValue;
				return arr;
			}

			/// <summary>
			/// Detached row whose itemName comes from the key; no docId or accessor is set.
			/// </summary>
			public static ShopItemRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
			{
				var row = new ShopItemRow();
				row.rowId = rowId;
				row.BuildFieldFrom_INTERNAL( key, reader );
				return row;
			}

			public static DBFieldInfo GetFieldInfo(int index)
			{
				switch(index)
				{
				case 0:
					return new DBFieldInfo( "shopName", typeof( string ) );
				case 1:
					return new DBFieldInfo( "parcelInput", typeof( EvtaRel.ParcelInput ) );
				case 2:
					return new DBFieldInfo( "availableCount", typeof( int ) );
				case 3:
					return new DBFieldInfo( "nextAvailableTime", typeof( DrasaBex.Timestamp ) );
				default:
					throw new System.ArgumentException();
				}
			}
		}

/// <summary>
/// Keyed by userId. Key_INTERNAL formats it as a decimal string and loading parses it back: userId
/// 42 gives the key "42", and long.Parse turns "42" back into 42.
/// </summary>
public class FriendRequestRow : IDocumentRow<long>, IRow
		{
			private long docId = -1;
			private long rowId = -9223372036854775808;
			
			public long userId;
			public string status;
			/// <summary>
			/// Optional time; a null value is stored as a null long? column rather than as a
			/// timestamp.
			/// </summary>
			public DrasaBex.Timestamp? time;
			
			private ITableAccessorForRow<FriendRequestRow> accessor;
			
			public FriendRequestRow()
			{
			}
			
			
			public   FriendRequestRow( long userId, string status, DrasaBex.Timestamp? time )
			{
				this.userId = userId;
				this.status = status;
				this.time = time;
			}

			

			public   long DocId { get { Assert.IsTrue( docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다." ); return docId; } }
			public   long RowId { get { Assert.IsTrue( docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다." ); return rowId; } }
			public   string Key_INTERNAL { get { return this.userId.ToString(); } }
			void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor) { this.accessor = (ITableAccessorForRow<FriendRequestRow>)accessor; }
						
			
			public void MarkAsChanged( string changeReason )
			{
				if ( accessor == null )
					throw new System.InvalidOperationException( "이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다." );
				accessor.MarkAsChanged( this, changeReason );
			}
			
			public void Delete( string deleteReason )
			{
				if ( accessor == null )
					throw new System.InvalidOperationException( "이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다." );
				accessor.Delete( this, deleteReason );
			}
			
			void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
			{
				Assert.IsTrue( docId > 0 );
				
				this.docId = docId;
				this.rowId = rowId;
			}

			
			void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
			{
				// long.Parse throws FormatException on a non-numeric key and OverflowException
				// when the key is outside the long range; this happens before the reader check.
				this.userId = long.Parse( key );
				if ( reader != null )
				{
					status = reader.GetClassOrThrow<string>( 0 );
					{
						// A null column leaves time null; otherwise the raw long is wrapped with
						// Timestamp.FromRawValue.
						long? val = reader.GetNullableStruct<long>( 1 );
						this.time = val != null ? DrasaBex.Timestamp.FromRawValue( val.Value ) : default(DrasaBex.Timestamp?);;
					}
					
				}
			}

			void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
			{
				( this as IRow ).RegisterToDocument_INTERNAL( docId, rowId);
				BuildFieldFrom_INTERNAL( key, reader );
			}

			object[] IRow.ExportFieldList_INTERNAL()
			{
				object[] arr = new object[2];

				Assert.IsNotNull( status, "status: null이어서는 안 되는 타입입니다." );
				arr[0] = this.status;
				// Mirrors the load step: a null time exports as a null long?, and any other value
				// as its raw long.
				arr[1] = this.time != null ? this.time.Value.RawValue : default(long?);
				return arr;
			}

			/// <summary>
			/// The key is parsed here too, so a non-numeric key throws even when building a log
			/// dummy.
			/// </summary>
			public static FriendRequestRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
			{
				var row = new FriendRequestRow();
				row.rowId = rowId;
				row.BuildFieldFrom_INTERNAL( key, reader );
				return row;
			}

			public static DBFieldInfo GetFieldInfo(int index)
			{
				switch(index)
				{
				case 0:
					return new DBFieldInfo( "status", typeof( string ) );
				case 1:
					return new DBFieldInfo( "time", typeof( DrasaBex.Timestamp? ) );
				default:
					throw new System.ArgumentException();
				}
			}
		}

/// <summary>
/// Uses the same layout and key handling as FriendRequestRow: a long userId key, a required status
/// and an optional time.
/// </summary>
public class FriendRow : IDocumentRow<long>, IRow
		{
			private long docId = -1;
			private long rowId = -9223372036854775808;
			
			public long userId;
			public string status;
			public DrasaBex.Timestamp? time;
			
			private ITableAccessorForRow<FriendRow> accessor;
			
			public FriendRow()
			{
			}
			
			
			public   FriendRow( long userId, string status, DrasaBex.Timestamp? time )
			{
				this.userId = userId;
				this.status = status;
				this.time = time;
			}

			

			public   long DocId { get { Assert.IsTrue( docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다." ); return docId; } }
			public   long RowId { get { Assert.IsTrue( docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다." ); return rowId; } }
			public   string Key_INTERNAL { get { return this.userId.ToString(); } }
			void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor) { this.accessor = (ITableAccessorForRow<FriendRow>)accessor; }
						
			
			public void MarkAsChanged( string changeReason )
			{
				if ( accessor == null )
					throw new System.InvalidOperationException( "이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다." );
				accessor.MarkAsChanged( this, changeReason );
			}
			
			public void Delete( string deleteReason )
			{
				if ( accessor == null )
					throw new System.InvalidOperationException( "이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다." );
				accessor.Delete( this, deleteReason );
			}
			
			void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
			{
				Assert.IsTrue( docId > 0 );
				
				this.docId = docId;
				this.rowId = rowId;
			}

			
			void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
			{
				// Same parse rules as FriendRequestRow: a non-numeric or out-of-range key throws
				// before any field is read.
				this.userId = long.Parse( key );
				if ( reader != null )
				{
					status = reader.GetClassOrThrow<string>( 0 );
					{
						long? val = reader.GetNullableStruct<long>( 1 );
						this.time = val != null ? DrasaBex.Timestamp.FromRawValue( val.Value ) : default(DrasaBex.Timestamp?);;
					}
					
				}
			}

			void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
			{
				( this as IRow ).RegisterToDocument_INTERNAL( docId, rowId);
				BuildFieldFrom_INTERNAL( key, reader );
			}

			object[] IRow.ExportFieldList_INTERNAL()
			{
				object[] arr = new object[2];

				Assert.IsNotNull( status, "status: null이어서는 안 되는 타입입니다." );
				arr[0] = this.status;
				// A null time exports as null; otherwise its raw long is stored, matching the read
				// in BuildFieldFrom_INTERNAL.
				arr[1] = this.time != null ? this.time.Value.RawValue : default(long?);
				return arr;
			}

			public static FriendRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
			{
				var row = new FriendRow();
				row.rowId = rowId;
				row.BuildFieldFrom_INTERNAL( key, reader );
				return row;
			}

			public static DBFieldInfo GetFieldInfo(int index)
			{
				switch(index)
				{
				case 0:
					return new DBFieldInfo( "status", typeof( string ) );
				case 1:
					return new DBFieldInfo( "time", typeof( DrasaBex.Timestamp? ) );
				default:
					throw new System.ArgumentException();
				}
			}
		}

/// <summary>
/// Keyed by rankingName; eleven columns hold match counters, a list of recent opponent ids, tier
/// data and promotion-reward state.
/// </summary>
public class SeasonRecordRow : IDocumentRow<string>, IRow
		{
			private long docId = -1;
			private long rowId = -9223372036854775808;
			
			/// <summary>
			/// @DEPRECATED
			/// </summary>
			public int score_deprecated;
			public int count;
			public int win;
			public int lose;
			public int concede;
			/// <summary>
			/// Starts as an empty list from "[]", the same default used when loading and in
			/// GetFieldInfo.
			/// </summary>
			public EvtaRel.ListField<long> recentMatchUserIds = EvtaRel.ListField<long>.FromRawValue( "[]" );
			public bool lastWin;
			/// <summary>
			/// Required: it is loaded with GetClassOrThrow and asserted non-null on export.
			/// </summary>
			public string tier;
			public int tierScore;
			/// <summary>
			/// 승급 보상을 받아갈 대상 티어. 승급 보상을 받아갔을 때에는 rewarded 필드를 같이 확인하고, 실제 유저의 티어와 달라도 정상입니다.
			/// </summary>
			public string promoteRewardTier;
			/// <summary>
			/// promoteRewardTier를 통해 승급 보상을 받았는지. promoteRewardTier과 같이 확인해야 합니다.
			/// </summary>
			public bool? rewarded;
			public string rankingName;
			
			private ITableAccessorForRow<SeasonRecordRow> accessor;
			
			public SeasonRecordRow()
			{
			}
			
			
			/// <summary>
			/// rankingName, the key, is the first parameter; the rest follow columns 0 to 10 in
			/// order.
			/// </summary>
			public   SeasonRecordRow( string rankingName, int score_deprecated, int count, int win, int lose, int concede, EvtaRel.ListField<long>recentMatchUserIds, bool lastWin, string tier, int tierScore, string promoteRewardTier, bool? rewarded )
			{
				this.rankingName = rankingName;
				this.score_deprecated = score_deprecated;
				this.count = count;
				this.win = win;
				this.lose = lose;
				this.concede = concede;
				this.recentMatchUserIds = recentMatchUserIds;
				this.lastWin = lastWin;
				this.tier = tier;
				this.tierScore = tierScore;
				this.promoteRewardTier = promoteRewardTier;
				this.rewarded = rewarded;
			}

			

			public   long DocId { get { Assert.IsTrue( docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다." ); return docId; } }
			public   long RowId { get { Assert.IsTrue( docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다." ); return rowId; } }
			public   string Key_INTERNAL { get { return this.rankingName; } }
			void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor) { this.accessor = (ITableAccessorForRow<SeasonRecordRow>)accessor; }
						
			
			public void MarkAsChanged( string changeReason )
			{
				if ( accessor == null )
					throw new System.InvalidOperationException( "이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다." );
				accessor.MarkAsChanged( this, changeReason );
			}
			
			public void Delete( string deleteReason )
			{
				if ( accessor == null )
					throw new System.InvalidOperationException( "이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다." );
				accessor.Delete( this, deleteReason );
			}
			
			void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
			{
				Assert.IsTrue( docId > 0 );
				
				this.docId = docId;
				this.rowId = rowId;
			}

			
			void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
			{
				this.rankingName = key;
				if ( reader != null )
				{
					// Columns 0 to 4 and column 7 are required and throw when missing; columns 5,
					// 6 and 8 fall back to defaults, and columns 9 and 10 may load as null.
					score_deprecated = reader.GetStructOrThrow<int>( 0 );
					count = reader.GetStructOrThrow<int>( 1 );
					win = reader.GetStructOrThrow<int>( 2 );
					lose = reader.GetStructOrThrow<int>( 3 );
					concede = reader.GetStructOrThrow<int>( 4 );
					recentMatchUserIds = EvtaRel.ListField<long>.FromRawValue( reader.GetClassOrDefault<string>( 5, "[]" ) );
					// A missing lastWin becomes false and a missing tierScore becomes 0, the same
					// defaults GetFieldInfo reports for columns 6 and 8.
					lastWin = reader.GetStructOrDefault<bool>( 6, false );
					tier = reader.GetClassOrThrow<string>( 7 );
					tierScore = reader.GetStructOrDefault<int>( 8, 0 );
					// promoteRewardTier is read as a nullable class, so unlike tier it is exported
					// without a null assertion.
					promoteRewardTier = reader.GetNullableClass<string>( 9 );
					rewarded = reader.GetNullableStruct<bool>( 10 );
				}
			}

			void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
			{
				( this as IRow ).RegisterToDocument_INTERNAL( docId, rowId);
				BuildFieldFrom_INTERNAL( key, reader );
			}

			object[] IRow.ExportFieldList_INTERNAL()
			{
				// Eleven slots, one for each of columns 0 to 10, with no gaps.
				object[] arr = new object[11];
				arr[0] = this.score_deprecated;
				arr[1] = this.count;
				arr[2] = this.win;
				arr[3] = this.lose;
				arr[4] = this.concede;

				Assert.IsNotNull( recentMatchUserIds, "recentMatchUserIds: null이어서는 안 되는 타입입니다." );
				arr[5] = this.recentMatchUserIds.RawValue;
				arr[6] = this.lastWin;

				Assert.IsNotNull( tier, "tier: null이어서는 안 되는 타입입니다." );
				arr[7] = this.tier;
				arr[8] = this.tierScore;
				arr[9] = this.promoteRewardTier;
				// rewarded boxes as a bool? and may be null.
				arr[10] = this.rewarded;
				return arr;
			}

			/// <summary>
			/// Detached row whose rankingName comes from the key; docId stays -1 and no accessor is
			/// attached.
			/// </summary>
			public static SeasonRecordRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
			{
				var row = new SeasonRecordRow();
				row.rowId = rowId;
				row.BuildFieldFrom_INTERNAL( key, reader );
				return row;
			}

			public static DBFieldInfo GetFieldInfo(int index)
			{
				switch(index)
				{
				case 0:
					return new DBFieldInfo( "score_deprecated", typeof( int ) );
				case 1:
					return new DBFieldInfo( "count", typeof( int ) );
				case 2:
					return new DBFieldInfo( "win", typeof( int ) );
				case 3:
					return new DBFieldInfo( "lose", typeof( int ) );
				case 4:
					return new DBFieldInfo( "concede", typeof( int ) );
				case 5:
					// Columns 5, 6 and 8 carry default values here, matching the fallbacks used
					// when loading; the other columns have none.
					return new DBFieldInfo( "recentMatchUserIds", typeof( EvtaRel.ListField<long> ), EvtaRel.ListField<long>.FromRawValue( "[]" ) );
				case 6:
					return new DBFieldInfo( "lastWin", typeof( bool ), false );
				case 7:
					return new DBFieldInfo( "tier", typeof( string ) );
				case 8:
					return new DBFieldInfo( "tierScore", typeof( int ), 0 );
				case 9:
					return new DBFieldInfo( "promoteRewardTier", typeof( string ) );
				case 10:
					return new DBFieldInfo( "rewarded", typeof( bool? ) );
				default:
					throw new System.ArgumentException();
				}
			}
		}

	}
}
