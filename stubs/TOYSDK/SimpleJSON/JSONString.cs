// Stands in for SimpleJSON as the TOY SDK hands its results over: a JSON value, kept as its text.
namespace SimpleJSON
{
using System;
using System.Text;

public class JSONString : JSONNode {
	private String value;

	public JSONString(String value) {
		this.value = value;
	}

	public override String Value {
		get {
			return value;
		}
	}

	public override String ToString() {
		StringBuilder text = new StringBuilder("\"");
		foreach (char c in value) {
			if (c == '"' || c == '\\') {
				text.Append('\\');
			}
			text.Append(c);
		}
		return text.Append('"').ToString();
	}
}
}
