namespace DrasaBex
{
    // 서버 코드 내부에 노출된 IRow 인터페이스.
    public interface IRow
    {
        // 변경 내역 보고용 속성입니다.
        long DocId { get; }
        long RowId { get; }
        /// <summary>
        /// Null when the row has no key.
        /// </summary>
        string Key_INTERNAL { get; }

        void MarkAsChanged(string changeReason);
        void Delete(string deleteReason);

        // 도우스 제네레이트된 코드에서 사용됨 - 건드리지 말 것.
        void RegisterToDocument_INTERNAL(long docId, long rowId);

        // 도우스 제네레이트된 코드에서 사용됨 - 건드리지 말 것.
        void RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor);

        // 도우스 제네레이트된 코드에서 사용됨 - 건드리지 말 것.
        void BuildFrom_INTERNAL(long docId, long rowId, string optionalKey, FieldListReader reader);

        // 도우스 제네레이트된 코드에서 사용됨 - 건드리지 말 것.
        object[] ExportFieldList_INTERNAL();
    }

    public interface ITableAccessorForRow<Row> : ITableAccessorForRow
    {
        void MarkAsChanged(Row row, string changeReason);
        void Delete(Row row, string deleteReason);
    }

    /// <summary>
    /// before is null for an addition and after is null for a deletion. An update passes two
    /// distinct objects.
    /// </summary>
    public delegate void OnTableChange<T>(T rowBeforeChange, T rowAfterChange);
}
