/*
 * Provides a read-only Json.NET converter that fills a new T directly from tokens. A static table,
 * built in Reset from reflection, maps each serialized member name to its type and a setter
 * delegate that converts the raw token value. ReadJson walks the object's tokens through
 * JsonToToken, assigns primitive values through those setters, and hands nested objects and arrays
 * to the serializer with the member's type. Because CanWrite is false, writing is left to
 * Json.NET's default behaviour.
 */
using Melvezo;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sirenix.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using EvtaRel;
using EvtaRel.Data;

namespace IxmeZa
{
    //! 클래스를 문자열 기반 Json 파서를 사용하지 않으면서 최대한 비슷하게 쓰도록 하는 클래스
    public class JsonClassOptimizer<T> : JsonConverter where T : class, new()
    {
        //! 해당 타입의 값을 저장할 맵
        public class ValueData
        {
            /// <summary>
            /// ValueType drives deserialization of nested values; SetValue receives either a raw
            /// token value or an already deserialized object.
            /// </summary>
            public Type ValueType;
            public Action<T, object> SetValue;
        }

        /// <summary>
        /// The table is filled before the converter for this T is first used, and each closed
        /// generic type gets its own table.
        /// </summary>
        static JsonClassOptimizer()
        {
            Reset();
        }

        public static void Reset()
        {
            // Member selection follows Json.NET's rules: OptOut unless a JsonObject attribute sets
            // otherwise, and Fields mode skips properties entirely.
            var ms = MemberSerialization.OptOut;
            var jsonObj = typeof(T).GetCustomAttributes(typeof(JsonObjectAttribute), false);
            foreach (JsonObjectAttribute att in jsonObj)
                ms = att.MemberSerialization;

            values = new Dictionary<string, ValueData>();

            if (ms != MemberSerialization.Fields)
            {
                // Property
                var propertys = typeof(T).GetProperties();
                foreach (PropertyInfo p in propertys)
                {
                    if (p.GetCustomAttributes(typeof(JsonIgnoreAttribute), true).Length == 0)
                    {
                        bool apply = 
                            (ms == MemberSerialization.OptOut && p.GetGetMethod().IsPublic) ||
                            p.GetCustomAttributes(typeof(JsonPropertyAttribute), true).Length > 0;

                        if (apply)
                        {
                            var set = MakeSetter(p);
                            // The key is the member's declared name, which must match the property
                            // name in the input.
                            values.Add(p.Name, new ValueData { ValueType = p.PropertyType, SetValue = set });
                        }
                    }
                }
            }

            // Field
            var fields = typeof(T).GetFields();
            foreach (FieldInfo f in fields)
            {
                if (f.GetCustomAttributes(typeof(JsonIgnoreAttribute), true).Length == 0)
                {
                    bool apply = 
                        ((ms == MemberSerialization.Fields || ms == MemberSerialization.OptOut) && f.IsPublic) ||
                        f.GetCustomAttributes(typeof(JsonPropertyAttribute), true).Length > 0;

                    if (apply)
                    {
                        var set = MakeSetter(f);
                        values.Add(f.Name, new ValueData { ValueType = f.FieldType, SetValue = set });
                    }
                }
            }
        }

        /// <summary>
        /// Returns a delegate that converts a raw token value to the member's type and assigns it;
        /// type overrides the member's type when Nullable is unwrapped.
        /// </summary>
        private static Action<T, object> MakeSetter(MemberInfo mi, Type type = null)
        {
            // 인스턴스를 어떤 값에 대입하는 방식으로 최적화하는 방법은 여러가지가 있습니다.
            // * reflection을 쓸 때 FieldInfo/PropertyInfo와 인스턴스만 같다면 변수를 대입하던 것을 delegate를 재사용하는 방식
            // * System.Reflection.Emit 등을 활용한 방식
            type = type ?? mi.GetFieldOrPropertyType();

            // Custom
            foreach (var at in mi.GetCustomAttributes(true))
            {
                // Members with these converter attributes get a setter that mirrors the converter:
                // a case-insensitive enum name parse, or a string split on the attribute's
                // parameters (each cast to char) into a list, optionally parsed into AbilityTag
                // values.
                if (at is JsonConverterAttribute converterAt)
                {
                    if (converterAt.ConverterType == typeof(StringEnumConverter))
                    {
                        var setterCustom = mi.GetSetMemberValueFix();
                        return (obj, value)
                            => setterCustom(obj, Enum.Parse(type, value.ToString(), true));
                    }
                    else if (converterAt.ConverterType == typeof(StringSplitToListConverter))
                    {
                        var strs = ((object[])converterAt.ConverterParameters)
                            .Convert(cp => (char)cp).ToArray();

                        var setterCustom = mi.GetSetMemberValueFix();
                        return (obj, value)
                            => setterCustom(obj, value.ToString().Split(strs).ToList());
                    }
                    else if (converterAt.ConverterType == typeof(AbilityTagListConverter))
                    {
                        var strs = ((object[])converterAt.ConverterParameters)
                            .Convert(cp => (char)cp).ToArray();

                        var setterCustom = mi.GetSetMemberValueFix();
                        return (obj, value)
                            => setterCustom(obj, value.ToString().Split(strs).ToList()
                                .Select(x => ((AbilityTag)Enum.Parse(typeof(AbilityTag), x))).ToList());
                    }
                }
            }

            if (type.IsNullable())
            {
                // For int? and similar types, the setter is built for the underlying type; a Null
                // token never reaches it, because JsonToToken assigns nothing for Null.
                return MakeSetter(mi, type.GetGenericArguments()[0]);
            }

            var setter = mi.GetSetMemberValueFix();

            // EnumImpl
            if (type.IsClass && type.IsSubclassOfGenericDef(typeof(EnumImpl<>)))
            {
                // Runs the type's static constructor so its static initialization is complete
                // before FromRawValue is called.
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                var method = typeof(EnumImpl<>)
                                .MakeGenericType(type)
                                .GetMethod("FromRawValue");
                if (method == null)
                    throw new Exception("EnumImpl must be have FromRawValue static method.");

                return (obj, value)
                    => setter(obj, method.Invoke(null, new[] { value }));
            }
            else if (type == typeof(int))
            {
                // Integer tokens arrive as long and are narrowed directly; other values, such as
                // the string "42", go through their text form.
                return (obj, value)
                    => setter(obj, value is long v1 ? (int)v1 : value.ToString().ToInt());
            }
            else if (type == typeof(float))
            {
                // Float tokens arrive as double and integer tokens as long, so both 3 and 3.5
                // convert; anything else is parsed from text.
                return (obj, value)
                    => setter(obj, value is long v1 ? v1 : value is double v2 ? (float)v2 : value.ToString().ToFloat());
            }
            else if (type == typeof(DateTime))
            {
                return (obj, value)
                    => setter(obj, value.ToString().ToDateTime());
            }
            else if (type == typeof(string))
            {
                return (obj, value)
                    => setter(obj, value.ToString());
            }
            return (obj, value)
                    => setter(obj, value); //Enum 타입은 이경우에 걸려서 들어가게되서 변환 못함

        }

        /// <summary>
        /// Reads one token and returns false when the current object or array closes or the input
        /// ends, so ReadJson's loop consumes exactly one object.
        /// </summary>
        private static bool JsonToToken(JsonReader reader, JsonSerializer serializer, T obj, string propertyName = null)
        {
            reader.Read();
            var token = reader.TokenType;
            // Null and other unlisted tokens fall through without an assignment, so such a value
            // leaves the member at its constructor default.
            switch (token)
            {
                case JsonToken.None:
                case JsonToken.EndObject:
                case JsonToken.EndArray:
                    return false;

                case JsonToken.StartArray:
                case JsonToken.StartObject:
                    {
                        if (propertyName != null && values.TryGetValue(propertyName, out var vd))
                        {
                            // Deserialize consumes the whole nested value and leaves the reader on
                            // its end token, so the next Read continues with the following
                            // property.
                            var v = serializer.Deserialize(reader, vd.ValueType);
                            vd.SetValue(obj, v);
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                    break;

                case JsonToken.PropertyName:
                    JsonToToken(reader, serializer, obj, reader.Value.ToString());
                    break;

                case JsonToken.Boolean:
                case JsonToken.Date:
                case JsonToken.Float:
                case JsonToken.Integer:
                case JsonToken.Bytes:
                case JsonToken.String:
                    {
                        if (propertyName != null && values.TryGetValue(propertyName, out var vd))
                        {
                            // reader.Value is passed raw, for example a long for Integer tokens,
                            // and the setter converts it.
                            vd.SetValue(obj, reader.Value);
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                    break;
            }
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Otherwise the reader sits on the object's StartObject, so the loop below begins with
            // its first property.
            if (reader.TokenType == JsonToken.Null)
                return null;

            var obj = new T();

            while (JsonToToken(reader, serializer, obj))
            {
            }

            return obj;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }
        
        public override bool CanConvert(Type objectType)
            => typeof(T) == objectType;

        /// <summary>
        /// With CanWrite false, Json.NET serializes T normally and never calls the empty WriteJson.
        /// </summary>
        public override bool CanWrite => false;

        //! 내부 벨류
        private static Dictionary <string, ValueData> values;
    }
}
