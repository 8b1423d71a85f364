/*
 * Builds the text of one JSON object member by member: append writes a quoted key and a value, and
 * appendValue picks the JSON form by the value's runtime type, recursing into dictionaries and
 * other enumerables. ToString wraps the members gathered so far in braces.
 */
namespace WELVIVIK.Service
{
using System;
using System.Collections;
using System.Text;

// Writes the members appended to it as one JSON object, the form the SDK hands to the phone.
public class NXPJSONStringBuilder {
	/// <summary>
	/// Holds the members without the outer braces, so a builder with nothing appended prints {}.
	/// </summary>
	private StringBuilder members = new StringBuilder();

	public void append(String key, System.Object value) {
		if (members.Length > 0) {
			members.Append(',');
		}
		appendString(key);
		members.Append(':');
		appendValue(value);
	}

	private void appendValue(System.Object value) {
		if (value == null) {
			members.Append("null");
		} else if (value is String) {
			appendString((String)value);
		} else if (value is bool) {
			members.Append((bool)value ? "true" : "false");
		} else if (value is IDictionary) {
			members.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in (IDictionary)value) {
				if (!first) {
					members.Append(',');
				}
				first = false;
				appendString(entry.Key.ToString());
				members.Append(':');
				appendValue(entry.Value);
			}
			members.Append('}');
		} else if (value is sbyte || value is byte || value is short || value is ushort
				|| value is int || value is uint || value is long || value is ulong
				|| value is float || value is double || value is decimal) {
			// The invariant culture writes 1.5 as 1.5 even where the locale uses a decimal comma.
			members.Append(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
		} else {
			members.Append('[');
			bool first = true;
			foreach (System.Object item in (IEnumerable)value) {
				if (!first) {
					members.Append(',');
				}
				first = false;
				appendValue(item);
			}
			members.Append(']');
		}
	}

	private void appendString(String text) {
		members.Append('"');
		foreach (char c in text) {
			if (c == '"' || c == '\\') {
				members.Append('\\').Append(c);
			} else if (c < ' ') {
				members.Append("\\u").Append(((int)c).ToString("x4"));
			} else {
				members.Append(c);
			}
		}
		members.Append('"');
	}

	public override String ToString() {
		return "{" + members + "}";
	}
}
}
