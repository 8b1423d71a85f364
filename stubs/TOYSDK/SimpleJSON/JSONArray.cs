// Stands in for SimpleJSON as the TOY SDK hands its results over: a JSON array.
namespace SimpleJSON
{
using System;
using System.Collections.Generic;

public class JSONArray : JSONNode {
	private List<JSONNode> items = new List<JSONNode>();

	public void Add(JSONNode item) {
		items.Add(item);
	}

	public override JSONNode this[int index] {
		get {
			// An index out of range throws here, unlike SimpleJSON, which gives a lazy placeholder
			// node.
			return items[index];
		}
	}

	public override int Count {
		get {
			return items.Count;
		}
	}

	public override String ToString() {
		return "[" + String.Join(",", items) + "]";
	}
}
}
