/*
 * Writes and reads a message as a flat binary stream of its public instance fields, with no names
 * or type tags, so writer and reader must agree on the exact field layout. Routines registered
 * through Parse win over built-in handling for their exact field type. Deserialize creates the
 * message through its parameterless constructor and fills fields in the same cached order
 * Serialize used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// 메시지의 public 필드를 선언 순서대로 바이너리로 쓰고 읽습니다.
	/// 기본 타입, string, enum 외의 필드 타입은 등록된 ITagSerializeRoutine 이 맡습니다.
	/// </summary>
	public class MessageSerializer
	{
		/// <summary>
		/// Keyed by exact type: a routine registered for a base type is not used for fields
		/// declared as a derived type.
		/// </summary>
		private readonly Dictionary<Type, ITagSerializeRoutine> routines = new Dictionary<Type, ITagSerializeRoutine>();
		private readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		/// <summary>
		/// ITagSerializeRoutine 구현 타입을 만들어 등록합니다.
		/// </summary>
		public void Parse(Type routineType)
		{
			var routine = Activator.CreateInstance(routineType) as ITagSerializeRoutine;
			if (routine == null)
			{
				Debug.LogError("MessageSerializer.Parse(): Not a ITagSerializeRoutine: " + routineType);
				return;
			}
			// A later routine for the same Type replaces the earlier one.
			routines[routine.Type] = routine;
		}

		public void Serialize(BinaryWriter writer, MessageCore msg)
		{
			foreach (FieldInfo field in GetFields(msg.GetType()))
			{
				Write(writer, field.FieldType, field.GetValue(msg));
			}
		}

		/// <returns>읽지 못하면 null</returns>
		public MessageCore Deserialize(BinaryReader reader, Type msgType)
		{
			try
			{
				// Needs a parameterless constructor; without one the MissingMethodException is
				// caught below.
				var msg = (MessageCore)Activator.CreateInstance(msgType);
				foreach (FieldInfo field in GetFields(msgType))
				{
					field.SetValue(msg, Read(reader, field.FieldType));
				}
				return msg;
			}
			catch (Exception e) when (e is EndOfStreamException || e is NotSupportedException || e is MissingMethodException)
			{
				// Other exceptions, such as a failing routine or a type that is not a MessageCore,
				// propagate to the caller.
				Debug.LogError("MessageSerializer.Deserialize(): " + msgType + ": " + e.Message);
				return null;
			}
		}

		private FieldInfo[] GetFields(Type type)
		{
			FieldInfo[] fields;
			if (!fieldCache.TryGetValue(type, out fields))
			{
				// Sorting by MetadataToken keeps declaration order stable, since GetFields gives
				// no order guarantee; inherited public fields such as Filter and FlagTrackerId are
				// included.
				fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public).OrderBy(f => f.MetadataToken).ToArray();
				fieldCache.Add(type, fields);
			}
			return fields;
		}

		private void Write(BinaryWriter writer, Type type, object value)
		{
			ITagSerializeRoutine routine;
			if (routines.TryGetValue(type, out routine))
			{
				routine.Serialize(writer, value);
			}
			else if (type.IsEnum)
			{
				// Every enum takes 8 bytes whatever its underlying type; Read rebuilds it with
				// Enum.ToObject from an Int64.
				writer.Write(Convert.ToInt64(value));
			}
			else if (type == typeof(string))
			{
				// The presence flag lets null survive, because BinaryWriter cannot write a null
				// string.
				writer.Write(value != null);
				if (value != null)
				{
					writer.Write((string)value);
				}
			}
			else if (type == typeof(bool)) writer.Write((bool)value);
			else if (type == typeof(byte)) writer.Write((byte)value);
			else if (type == typeof(short)) writer.Write((short)value);
			else if (type == typeof(int)) writer.Write((int)value);
			else if (type == typeof(long)) writer.Write((long)value);
			else if (type == typeof(float)) writer.Write((float)value);
			else if (type == typeof(double)) writer.Write((double)value);
			else if (type.IsArray)
			{
				var array = (Array)value;
				// Length -1 marks a null array; int[] { 5, 6 } writes 2, 5, 6 as three Int32
				// values.
				writer.Write(array != null ? array.Length : -1);
				for (int i = 0; array != null && i < array.Length; ++i)
				{
					Write(writer, type.GetElementType(), array.GetValue(i));
				}
			}
			else if (type == typeof(object))
			{
				// Fields typed object, such as Filter, use the tagged filter encoding below.
				WriteFilter(writer, value);
			}
			else
			{
				// Any other type without a routine, such as a List, aborts Serialize with this
				// exception.
				throw new NotSupportedException("MessageSerializer: No routine for " + type);
			}
		}

		private object Read(BinaryReader reader, Type type)
		{
			ITagSerializeRoutine routine;
			if (routines.TryGetValue(type, out routine))
			{
				return routine.Deserialize(reader);
			}
			// Each branch must mirror Write exactly, or every later field is read from the wrong
			// bytes.
			if (type.IsEnum)
			{
				return Enum.ToObject(type, reader.ReadInt64());
			}
			if (type == typeof(string))
			{
				return reader.ReadBoolean() ? reader.ReadString() : null;
			}
			if (type == typeof(bool)) return reader.ReadBoolean();
			if (type == typeof(byte)) return reader.ReadByte();
			if (type == typeof(short)) return reader.ReadInt16();
			if (type == typeof(int)) return reader.ReadInt32();
			if (type == typeof(long)) return reader.ReadInt64();
			if (type == typeof(float)) return reader.ReadSingle();
			if (type == typeof(double)) return reader.ReadDouble();
			if (type.IsArray)
			{
				int length = reader.ReadInt32();
				// Negative length restores the null written as -1.
				if (length < 0)
				{
					return null;
				}
				var array = Array.CreateInstance(type.GetElementType(), length);
				for (int i = 0; i < length; ++i)
				{
					array.SetValue(Read(reader, type.GetElementType()), i);
				}
				return array;
			}
			if (type == typeof(object)) return ReadFilter(reader);
			throw new NotSupportedException("MessageSerializer: No routine for " + type);
		}

		// object 필드는 메시지의 filter: 채널 너머에서도 뜻이 같은 string, int, TokenFilter 만 보내고 나머지는 null 로 보냅니다.
		private const byte FILTER_NULL = 0;
		private const byte FILTER_STRING = 1;
		private const byte FILTER_INT = 2;
		private const byte FILTER_TOKEN = 3;

		private void WriteFilter(BinaryWriter writer, object filter)
		{
			// One tag byte then the payload: filter 7 writes byte 2 then Int32 7; a boxed enum
			// such as a KeyCode is not an int and arrives as null.
			if (filter is string)
			{
				writer.Write(FILTER_STRING);
				writer.Write((string)filter);
			}
			else if (filter is int)
			{
				writer.Write(FILTER_INT);
				writer.Write((int)filter);
			}
			else if (filter is TokenFilter)
			{
				writer.Write(FILTER_TOKEN);
				writer.Write(((TokenFilter)filter).Value);
			}
			else
			{
				writer.Write(FILTER_NULL);
			}
		}

		private object ReadFilter(BinaryReader reader)
		{
			// Tag 0 and any unknown tag both decode as null.
			switch (reader.ReadByte())
			{
				case FILTER_STRING: return reader.ReadString();
				case FILTER_INT: return reader.ReadInt32();
				case FILTER_TOKEN: return new TokenFilter(reader.ReadInt32());
				default: return null;
			}
		}
	}
}
