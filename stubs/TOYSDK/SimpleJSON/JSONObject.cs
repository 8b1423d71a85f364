// Stands in for SimpleJSON as the TOY SDK hands its results over: a JSON object.
namespace SimpleJSON
{
using System;
using System.Collections.Generic;
using System.Text;

public class JSONObject : JSONNode {
	private Dictionary<String, JSONNode> members = new Dictionary<String, JSONNode>();

	public void Add(String key, JSONNode value) {
		members[key] = value;
	}

	public void Add(String key, String value) {
		members[key] = new JSONString(value);
	}

	public override JSONNode this[String key] {
		get {
			JSONNode value;
			// This stub gives null for a missing key; SimpleJSON returns a JSONLazyCreator
			// instead.
			members.TryGetValue(key, out value);
			return value;
		}
	}

	public override int Count {
		get {
			return members.Count;
		}
	}

	public override String ToString() {
		StringBuilder text = new StringBuilder("{");
		foreach (KeyValuePair<String, JSONNode> member in members) {
			if (text.Length > 1) {
				text.Append(',');
			}
			text.Append(new JSONString(member.Key)).Append(':').Append(member.Value);
		}
		return text.Append('}').ToString();
	}
}
}
