/*
 * Builds the client-side replica of one guild document. The constructor creates five table
 * accessors, one per readonly field, and gives each the replication callback that
 * ClientDocumentBase also receives. It then registers every accessor under its own numeric table
 * id.
 */
using DrasaBex.Client;

namespace ClientMV.Protocol
{
	public class GuildDocument : ClientDocumentBase
	{
		/// <summary>
		/// 基本情報 (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<GuildAccountRow>	Info;

		/// <summary>
		/// レベルと通算経験値 (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<GuildLevelAndExpRow>	LevelAndExp;

		/// <summary>
		/// メンバー (キー: UserId)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<GuildMemberRow, long>	User;

		/// <summary>
		/// 加入申請 (キー: UserId)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<GuildJoinRequestRow, long>	JoinRequest;

		/// <summary>
		/// チャット (テーブルは DequeTableBase)
		/// </summary>
		public readonly	ClientDocumentDequeTableAccessor<GuildChatRow>	Chat;

		public GuildDocument(long docId, IDatabaseReplicationClientCallback callback) : base(docId, callback, new DatabaseMetadata())
		{
			// All five fields must hold their accessors before the RegisterTable calls below,
			// because a readonly field that has not been assigned yet is still null.
			Info				= new ClientDocumentSingularTableAccessor<GuildAccountRow>(				callback);
			LevelAndExp			= new ClientDocumentSingularTableAccessor<GuildLevelAndExpRow>(			callback);
			User				= new ClientDocumentPluralTableWithKeyAccessor<GuildMemberRow, long>(					callback);
			JoinRequest			= new ClientDocumentPluralTableWithKeyAccessor<GuildJoinRequestRow, long>(				callback);
			Chat				= new ClientDocumentDequeTableAccessor<GuildChatRow>(		callback);

			// None of these ids is used by SeasonGroupDocument or UserDocument.
			RegisterTable(2100000108, Info);
			RegisterTable(2100000161, LevelAndExp);
			RegisterTable(2100000109, User);
			RegisterTable(2100000110, JoinRequest);
			RegisterTable(2100000158, Chat);
		}
	}
}
