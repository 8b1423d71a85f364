/*
 * Gathers every static field that is neither const nor readonly from types marked with
 * DevVariableGroupAttribute into a map keyed "TypeName.fieldName". EditVariable then sets one of
 * them from text. RegisterDevVariableGroups must run first, because EditVariable only finds names
 * already in that map. The nested Serializable classes only carry message data: names and values
 * for a listing, one edit, a command line and a report text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// 개발용 변수들. [DevVariableGroup] 클래스의 static 필드를 "클래스.필드" 이름으로 모아 두고, 이름으로 값을 바꿉니다.
	/// </summary>
	public class Watcher
	{
		// 변수 목록을 요청합니다. 답은 VariablesListed.
		[Serializable]
		public class ListCall : MessageBase
		{
		}

		[Serializable]
		public class VariablesListed : MessageBase
		{
			public string[] Names;
			public string[] Values;
		}

		[Serializable]
		public class VariableEdited : MessageBase
		{
			public string Name;
			public string Value;
		}

		[Serializable]
		public class ExecuteCommandLine : MessageBase
		{
			public string CommandLine;
		}

		[Serializable]
		public class Reporting : MessageBase
		{
			public string Text;
		}

		private readonly Dictionary<string, FieldInfo> variables = new Dictionary<string, FieldInfo>();

		public void RegisterDevVariableGroups()
		{
			foreach (Type type in GameSystem.AssemblyCatalog.FindAttribute<DevVariableGroupAttribute>())
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					// Constants and readonly fields are left out. Keys use Type.Name without the
					// namespace, so a later type with the same short name replaces an earlier
					// entry.
					if (!field.IsLiteral && !field.IsInitOnly)
					{
						variables[type.Name + "." + field.Name] = field;
					}
				}
			}
		}

		/// <summary>
		/// 문자열 값을 변수의 타입으로 바꿔 넣습니다.
		/// </summary>
		public bool EditVariable(string name, string value)
		{
			FieldInfo field;
			if (!variables.TryGetValue(name, out field))
			{
				Debug.LogWarning("Watcher.EditVariable(): No such variable: " + name);
				return false;
			}

			try
			{
				// Enums parse by member name, ignoring case. Other types go through
				// Convert.ChangeType with the invariant culture, so "1.5" gives a float 1.5 on any
				// device locale.
				object converted = field.FieldType.IsEnum
					? Enum.Parse(field.FieldType, value, true)
					: Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture);
				field.SetValue(null, converted);
				return true;
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
			{
				// A value that cannot be parsed or does not fit, such as "300" for a byte field,
				// is logged and the field keeps its old value.
				Debug.LogError("Watcher.EditVariable(): Invalid value: " + name + " = " + value);
				return false;
			}
		}
	}
}
