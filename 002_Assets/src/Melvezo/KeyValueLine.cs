/*
 * Parses and builds single-line text of the form key1=value1,key2=value2 as a string-to-string
 * table, with typed getters and setters over that table. Parse clears the table, splits the text
 * into items, cuts each item at '=' with SliceWithTrim and keeps only pairs whose key and value
 * are both non-empty; ToString writes the table back in the same shape. Serialize and Deserialize
 * move an object's fields to and from such a line by reflection, using the field lists cached by
 * KeyValueLineParser, with each field's name as its key.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Melvezo
{
    /// <summary>
    /// 키값 = 포맷의 문자열 처리 편의 함수
    /// </summary>
    public class KeyValueLine
    {
        public Dictionary<string, string> KeyValues = new Dictionary<string, string>();
        
        /// <summary>
        /// 생성자 (파싱 생략)
        /// </summary>
        public KeyValueLine()
        {
        }

        /// <summary>
        /// 생성자 (파싱 포함)
        /// </summary>
        /// <param name="str">key1=value1,key2=value2 포맷 문자열</param>
        public KeyValueLine(string str)
        {
            Parse(str);
        }

        /// <summary>
        /// 문자열에서 KeyValueLine으로, 파싱 하기
        /// </summary>
        /// <param name="str">key1=value1,key2=value2 포맷 문자열</param>
        public bool Parse(string str)
        {
            // The table is cleared before validation, so a failed parse leaves it empty rather
            // than holding older pairs.
            KeyValues.Clear();
            // Only checks that some '=' exists anywhere; text without one returns false, and a
            // null string throws on IndexOf.
            if (!IsValidFormat(str))
                return false;

            // Example: "a=1,,b=,c=3" keeps a and c; the empty item is dropped by the split and
            // "b=" is skipped below because its value is empty.
            var items = str.Split(Separator.COMMA_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in items)
            {
                // Items that cannot be cut at '=' are ignored instead of failing the whole parse.
                if (!item.SliceWithTrim('=', out var key, out var value))
                {
                    continue;
                }

                if (key.IsNullOrEmpty() || value.IsNullOrEmpty())
                {
                    continue;
                }

                KeyValues.AddOrUpdate(key, value);
            }
            // true means only that the text held an '=', not that any pair was kept.
            return true;
        }

        public bool ContainKey(string key)
        {
            return KeyValues.ContainsKey(key);
        }

        public bool TryGetValue(string key, out string value)
        {
            return KeyValues.TryGetValue(key, out value);
        }

        public void Add(string key, string value)
        {
            // Uses Dictionary.Add, so an existing key throws ArgumentException; AddOrUpdate or the
            // indexer suit keys that may already be present.
            KeyValues.Add(key, value);
        }

        public bool AddOrUpdate(string key, string value)
        {
            return KeyValues.AddOrUpdate(key, value);
        }

        public bool GetBool(string key, bool defValue)
        {
            // A missing key returns defValue; otherwise the stored text is converted by ToBool,
            // which is also given defValue.
            return KeyValues.TryGetValue(key, out var value) ? value.ToBool(defValue) : defValue;
        }

        public void Set(string key, bool value)
        {
            // Stored as the value's ToString text, so reading it back goes through the matching
            // Get method's conversion.
            this[key] = value.ToString();
        }

        public int GetInt(string key, int defValue)
        {
            return KeyValues.TryGetValue(key, out var value) ? value.ToInt(defValue) : defValue;
        }

        public void Set(string key, int value)
        {
            this[key] = value.ToString();
        }

        public long GetLong(string key, long defValue)
        {
            return KeyValues.TryGetValue(key, out var value) ? value.ToLong(defValue) : defValue;
        }

        public void Set(string key, long value)
        {
            this[key] = value.ToString();
        }

        public float GetFloat(string key, float defValue)
        {
            return KeyValues.TryGetValue(key, out var value) ? value.ToFloat(defValue) : defValue;
        }

        public void Set(string key, float value)
        {
            // float.ToString follows the current culture, which decides the decimal separator
            // written into the line.
            this[key] = value.ToString();
        }

        public double GetDouble(string key, double defValue)
        {
            return KeyValues.TryGetValue(key, out var value) ? value.ToDouble(defValue) : defValue;
        }

        public void Set(string key, double value)
        {
            this[key] = value.ToString();
        }

        public T GetEnum<T>(string key, T defValue)
        {
            return KeyValues.TryGetValue(key, out var value) ? value.ToEnum<T>(defValue) : defValue;
        }

        public void SetEnum<T>(string key, T value)
        {
            this[key] = value.ToString();
        }

        public override string ToString()
        {
            return ToString(false);
        }

        /// <summary>
        /// 문자열로 출력
        /// </summary>
        /// <param name="addSpace">',' 다음에 빈 칸 추가 여부</param>
        public string ToString(bool addSpace)
        {
            StringBuilder sb = new StringBuilder();

            // Pairs come out in the table's enumeration order. Example: a=1 and b=2 give
            // "a=1,b=2", or "a=1, b=2" with addSpace.
            foreach (var kv in KeyValues)
            {
                if (sb.Length > 0)
                {
                    sb.Append(',');
                    if (addSpace)
                        sb.Append(' ');
                }
                sb.Append(kv.Key);
                sb.Append('=');
                sb.Append(kv.Value);
            }

            return sb.ToString();
        }

        public static KeyValueLine Serialize(object obj)
        {
            // Uses the runtime type, so a derived object is written with its own field list.
            var type = obj.GetType();
            var classInfo = KeyValueLineParser.GetClassInfo(type);
            // A single field of an unsupported type makes the whole type unserializable.
            if (!classInfo.IsSerializable)
                throw new Exception("Unserializable type: " + classInfo.Type);

            var kvLine = new KeyValueLine();
            foreach (var fi in classInfo.Fields)
            {
                var objVal = fi.GetValue(obj);
                string strVal;
                if (fi.FieldType == typeof(string))
                {
                    strVal = (string)objVal;
                    // String values may not contain ',' or '='; null and empty strings pass this
                    // check.
                    if (!KeyValueLineParser.IsValidString(strVal))
                        throw new Exception("Invalid string value: " + fi.DumpString());
                }
                else
                {
                    // Non-string fields are written as their ToString text.
                    strVal = objVal.ToString();
                }
                kvLine[fi.Name] = strVal;
            }
            return kvLine;
        }

        public static T Deserialize<T>(KeyValueLine kvLine) where T : new()
        {
            return Deserialize(kvLine, new T());
        }

        public static T Deserialize<T>(KeyValueLine kvLine, T obj)
        {
            var type = typeof(T);
            var classInfo = KeyValueLineParser.GetClassInfo(type);
            if (!classInfo.IsSerializable)
                throw new Exception("Unserializable type: " + classInfo.Type);

            // Boxing once lets FieldInfo.SetValue keep changing the same copy when T is a struct;
            // passing obj each time would box a fresh copy per call and lose the assignments.
            object boxed = obj;
            foreach (var fi in classInfo.Fields)
            {
                var fieldName = fi.Name;
                // Fields whose names are absent from the line keep the value they already had in
                // obj.
                if (!kvLine.TryGetValue(fieldName, out var strVal))
                    continue;

                if (fi.FieldType == typeof(string))
                {
                    fi.SetValue(boxed, strVal);
                }
                else
                {
                    // Non-string text is converted to the field's type by StringConv.To before
                    // being set.
                    var objVal = StringConv.To(fi.FieldType, strVal);
                    fi.SetValue(boxed, objVal);
                }
            }
            return (T)boxed;
        }

        public string this[string key]
        {
            get
            {
                return KeyValues.GetOrDefault(key);
            }
            set
            {
                KeyValues.AddOrUpdate(key, value);
            }
        }


        #region privates
        bool IsValidFormat(string str)
        {
            int index = str.IndexOf('=');
            if (index == -1)
                return false;

            return true;
        }

        #endregion // privates
    }
}
