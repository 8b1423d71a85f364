/*
 * Holds one value of bool, int, float, string or an enum type. Type is fixed by the constructor,
 * and only the field matching it is in use. Each typed property converts between that field and
 * the requested type: a getter reads the stored kind out as another type, and a setter converts
 * the assigned value into the stored kind. The N-prefixed getters accept only exact or parseable
 * sources and give null otherwise, and Set uses them to decide whether a reflected field or
 * property can take the value.
 */
using System;
using System.Reflection;


namespace Melvezo
{
    // bool, int, float, string, enum 값을 담고 서로 변환한다
    public class Variant
    {
        private bool   boolValue;
        private int    intValue;
        private float  floatValue;
        private string stringValue;
        /// <summary>
        /// Holds the boxed enum for enum Variants; the other fields stay at their defaults then.
        /// </summary>
        private object enumValue;


        /// <summary>
        /// 생성자
        /// </summary>
        public Variant(bool boolValue_)
        {
            Type      = typeof(bool);
            boolValue = boolValue_;
        }


        /// <summary>
        /// 생성자
        /// </summary>
        public Variant(int intValue_)
        {
            Type     = typeof(int);
            intValue = intValue_;
        }


        /// <summary>
        /// 생성자
        /// </summary>
        public Variant(float floatValue_)
        {
            Type       = typeof(float);
            floatValue = floatValue_;
        }


        /// <summary>
        /// 생성자
        /// </summary>
        public Variant(string stringValue_)
        {
            Type        = typeof(string);
            stringValue = stringValue_;
        }


        /// <summary>
        /// 생성자. Enum형
        /// </summary>
        public Variant(Type type, object enumValue_)
        {
            // The type is stored as given; Create only reaches this with an enum value's own type.
            Type      = type;
            enumValue = enumValue_;
        }


        /// <summary>
        /// 보관된 값의 형
        /// </summary>
        public Type Type { get; private set; }


        /// <summary>
        /// Enum형인가
        /// </summary>
        public bool IsEnum { get { return Type.IsEnum; } }


        /// <summary>
        /// bool 값
        /// </summary>
        public bool BoolValue
        {
            get
            {
                if (Type == typeof(bool))   return boolValue;
                if (Type == typeof(int))    return intValue != 0;
                if (Type == typeof(float))  return floatValue != 0f;
                if (Type == typeof(string)) return stringValue.IsBoolTrueString();

                // Any enum Variant reads as false.
                return false;
            }
            set
            {
                if (Type == typeof(bool))   { boolValue   = value; return; }
                if (Type == typeof(int))    { intValue    = value ? 1 : 0; return; }
                if (Type == typeof(float))  { floatValue  = value ? 1 : 0; return; }
                if (Type == typeof(string)) { stringValue = value ? "True" : "False"; return; }

                // For an enum Variant, assigning a bool sets enumValue to null rather than mapping
                // the bool to a member.
                enumValue = null;
            }
        }


        /// <summary>
        /// bool 값. 변환할 수 없으면 null
        /// </summary>
        public bool? NBoolValue
        {
            get
            {
                if (Type == typeof(bool)) return boolValue;
                // Unlike BoolValue, an int or float is not accepted here, only a bool or a string
                // that IsBoolString accepts.
                if (Type == typeof(string) && stringValue.IsBoolString()) return stringValue.IsBoolTrueString();

                return null;
            }
        }


        /// <summary>
        /// bool 값으로 변환 가능한가
        /// </summary>
        public bool IsFormalBool { get { return NBoolValue.HasValue; } }


        /// <summary>
        /// int 값
        /// </summary>
        public int IntValue
        {
            get
            {
                if (Type == typeof(int))    return intValue;
                if (Type == typeof(bool))   return boolValue ? 1 : 0;
                if (Type == typeof(float))  return (int)floatValue;
                if (Type == typeof(string)) return stringValue.ToInt(0);

                // The unboxing cast succeeds only for an enum whose underlying type is int. Other
                // underlying types throw InvalidCastException, and a null enumValue throws
                // NullReferenceException.
                return (int)enumValue;
            }
            set
            {
                if (Type == typeof(int))    { intValue    = value; return; }
                if (Type == typeof(bool))   { boolValue   = value != 0; return; }
                if (Type == typeof(float))  { floatValue  = value; return; }
                if (Type == typeof(string)) { stringValue = value.ToString(); return; }

                // Enum.ToObject does not check that the number names a member, so any int becomes
                // a value of Type.
                enumValue = Enum.ToObject(Type, value);
            }
        }


        /// <summary>
        /// int 값. 변환할 수 없으면 null
        /// </summary>
        public int? NIntValue
        {
            get
            {
                if (Type == typeof(int))   return intValue;
                // A float truncates toward zero, so 2.9f gives 2 and -2.9f gives -2. Bool and enum
                // Variants give null.
                if (Type == typeof(float)) return (int)floatValue;

                int parsed;
                // int.TryParse uses the current culture, and a null stringValue simply fails the
                // parse.
                if (Type == typeof(string) && int.TryParse(stringValue, out parsed)) return parsed;

                return null;
            }
        }


        /// <summary>
        /// int 값으로 변환 가능한가
        /// </summary>
        public bool IsFormalInt { get { return NIntValue.HasValue; } }


        /// <summary>
        /// float 값
        /// </summary>
        public float FloatValue
        {
            get
            {
                if (Type == typeof(float))  return floatValue;
                if (Type == typeof(bool))   return boolValue ? 1 : 0;
                if (Type == typeof(int))    return intValue;
                if (Type == typeof(string)) return stringValue.ToFloat(0f);

                // For an enum Variant this getter returns 0, and the setter below sets enumValue
                // to null.
                return 0f;
            }
            set
            {
                if (Type == typeof(float))  { floatValue  = value; return; }
                if (Type == typeof(bool))   { boolValue   = value != 0f; return; }
                if (Type == typeof(int))    { intValue    = (int)value; return; }
                if (Type == typeof(string)) { stringValue = value.ToString(); return; }

                enumValue = null;
            }
        }


        /// <summary>
        /// float 값. 변환할 수 없으면 null
        /// </summary>
        public float? NFloatValue
        {
            get
            {
                if (Type == typeof(int))   return intValue;
                if (Type == typeof(float)) return floatValue;

                float parsed;
                // float.TryParse follows the current culture's decimal separator, as does the
                // ToString used by StringValue, so text written under one culture may not parse
                // under another.
                if (Type == typeof(string) && float.TryParse(stringValue, out parsed)) return parsed;

                return null;
            }
        }


        /// <summary>
        /// float 값으로 변환 가능한가
        /// </summary>
        public bool IsFormalFloat { get { return NFloatValue.HasValue; } }


        /// <summary>
        /// 문자열 값
        /// </summary>
        public string StringValue
        {
            get
            {
                if (Type == typeof(string)) return stringValue;
                if (Type == typeof(bool))   return boolValue ? "True" : "False";
                if (Type == typeof(int))    return intValue.ToString();
                if (Type == typeof(float))  return floatValue.ToString();

                // An enum's ToString gives its member name, or the number when no member matches.
                return enumValue.ToString();
            }
            set
            {
                if (Type == typeof(string)) { stringValue = value; return; }
                if (Type == typeof(bool))   { boolValue   = value.IsBoolTrueString(); return; }
                if (Type == typeof(int))    { intValue    = value.ToInt(0); return; }
                if (Type == typeof(float))  { floatValue  = value.ToFloat(0f); return; }

                enumValue = EnumEx.Parse(Type, value, false);
            }
        }


        /// <summary>
        /// Enum 값. Enum형이 아니면 null
        /// </summary>
        public object EnumValue
        {
            get { return IsEnum ? enumValue : null; }
            set
            {
                if (IsEnum)                { enumValue  = value; return; }
                // For non-enum Variants, the assigned enum is mostly not kept. A bool becomes
                // false and a float 0. An int takes it by an unboxing cast that needs an
                // int-backed enum or a boxed int. A string stores its ToString text.
                if (Type == typeof(bool))  { boolValue  = false; return; }
                if (Type == typeof(int))   { intValue   = (int)value; return; }
                if (Type == typeof(float)) { floatValue = 0f; return; }

                stringValue = value.ToString();
            }
        }


        /// <summary>
        /// Enum 값으로 변환 가능한가
        /// </summary>
        public bool IsFormalEnum { get { return IsEnum; } }


        /// <summary>
        /// 객체로부터 생성
        /// </summary>
        public static Variant Create(object objValue)
        {
            if (objValue is bool)   return new Variant((bool)objValue);
            if (objValue is int)    return new Variant((int)objValue);
            if (objValue is float)  return new Variant((float)objValue);
            if (objValue is string) return new Variant((string)objValue);
            // A null objValue fails every is test and throws NullReferenceException here. Types
            // outside the five kinds, such as double or long, throw the UnsupportedType exception
            // below.
            if (objValue.GetType().IsEnum) return new Variant(objValue.GetType(), objValue);

            throw new Exception("UnsupportedType: " + objValue.GetType().Name);
        }


        /// <summary>
        /// 지원하는 형인가
        /// </summary>
        public static bool IsSupported(Type type)
        {
            // Matches the kinds Create accepts.
            return type == typeof(bool) || type == typeof(int) || type == typeof(float) || type == typeof(string) || type.IsEnum;
        }


        /// <summary>
        /// 지정한 Enum형 값으로 변환. 변환할 수 없으면 null
        /// </summary>
        public object GetEnumValue(Type enumType)
        {
            if (IsEnum && Type == enumType) return enumValue;
            if (Type == typeof(bool))  return null;
            // Enum.ToObject maps any int, including ones with no named member. Bool and float
            // Variants yield null rather than a converted value.
            if (Type == typeof(int))   return Enum.ToObject(enumType, intValue);
            if (Type == typeof(float)) return null;

            // String Variants reach this parse of their text against enumType.
            return EnumEx.Parse(enumType, stringValue, false);
        }


        /// <summary>
        /// 객체의 필드나 프로퍼티에 값을 설정한다
        /// </summary>
        public bool Set(object obj, MemberInfo memberInfo)
        {
            var memberType = memberInfo.GetFieldOrPropertyType();
            // When GetFieldOrPropertyType gives null, nothing is written and false is returned.
            if (memberType == null) return false;

            if (memberType == typeof(bool))
            {
                // Only formal conversions are used here. A bool member is not set from an int
                // Variant, and an int member is not set from a bool one. On false, the member
                // keeps its old value.
                var value = NBoolValue;
                if (!value.HasValue) return false;

                memberInfo.SetValue(obj, value.Value);
            }
            else if (memberType == typeof(int))
            {
                var value = NIntValue;
                if (!value.HasValue) return false;

                memberInfo.SetValue(obj, value.Value);
            }
            else if (memberType == typeof(float))
            {
                var value = NFloatValue;
                if (!value.HasValue) return false;

                memberInfo.SetValue(obj, value.Value);
            }
            else if (memberType == typeof(string))
            {
                // String members always accept StringValue, whatever the stored kind.
                memberInfo.SetValue(obj, StringValue);
            }
            else if (memberType.IsEnum)
            {
                var value = GetEnumValue(memberType);
                if (value == null) return false;

                memberInfo.SetValue(obj, value);
            }
            else
            {
                // Member types outside the five supported kinds are left alone and report false.
                return false;
            }

            return true;
        }
    }
}
