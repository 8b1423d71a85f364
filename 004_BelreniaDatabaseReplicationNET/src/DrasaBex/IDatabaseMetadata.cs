/*
 * Maps integer table type ids to CLR types and back, and creates rows.
 */
using System;

namespace DrasaBex
{
    public interface IDatabaseMetadata
    {
        Type GetType(int typeId);
        int GetTypeId(Type type);
        int GetTypeId<T>() where T : IRow;

        IRow CreateRow(int typeId);
    }
}
