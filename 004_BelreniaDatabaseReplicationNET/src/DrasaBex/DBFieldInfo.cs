/*
 * Describes one row field by name and CLR type with an optional default value; the two-argument
 * constructor leaves defaultValue null.
 */
using System;

namespace DrasaBex
{
    public class DBFieldInfo
    {
        public readonly string fieldName;
        public readonly Type fieldType;
        public readonly object defaultValue;

        public DBFieldInfo(string fieldName, Type fieldType)
        {
            this.fieldName = fieldName;
            this.fieldType = fieldType;
        }

        public DBFieldInfo(string fieldName, Type fieldType, object defaultValue)
        {
            this.fieldName = fieldName;
            this.fieldType = fieldType;
            this.defaultValue = defaultValue;
        }
    }
}
