/*
 * Builds the client-side replica of a season group document. It creates three accessors that share
 * the base class's replication callback and registers each one under a distinct numeric table id.
 */
using DrasaBex.Client;

namespace ClientMV.Protocol
{
	public class SeasonGroupDocument : ClientDocumentBase
	{
		/// <summary>
		/// シーズン情報 (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<SeasonInfoRow>	Info;

		/// <summary>
		/// スケジュール (キー: StartTime)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<ScheduleRow, long>	Schedule;

		/// <summary>
		/// シーズン情報 (キー: SeasonNo)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<SeasonRow, int>	Season;

		public SeasonGroupDocument(long docId, IDatabaseReplicationClientCallback callback) : base(docId, callback, new DatabaseMetadata())
		{
			Info				= new ClientDocumentSingularTableAccessor<SeasonInfoRow>(				callback);
			// Schedule takes long keys and Season takes int keys, so each lookup has to use its
			// table's own key type.
			Schedule			= new ClientDocumentPluralTableWithKeyAccessor<ScheduleRow, long>(					callback);
			Season				= new ClientDocumentPluralTableWithKeyAccessor<SeasonRow, int>(							callback);

			RegisterTable(2100000127, Info);
			RegisterTable(2100000124, Schedule);
			RegisterTable(2100000125, Season);
		}
	}
}
