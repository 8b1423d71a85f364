namespace DrasaBex
{
    /// <summary>
    /// A field type stored in the database as one raw value of type T.
    /// </summary>
    public interface ICustomFieldType<T>
    {
        /// <summary>
        /// Timestamp exposes its seconds since 1970 UTC here.
        /// </summary>
        T RawValue { get; }
    }
}
