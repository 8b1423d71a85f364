// Stands in for SimpleJSON as the TOY SDK hands its results over: a tree of JSON values.
namespace SimpleJSON
{
using System;
using System.Globalization;

public abstract class JSONNode {
	public virtual JSONNode this[String key] {
		get {
			return null;
		}
	}

	public virtual JSONNode this[int index] {
		get {
			return null;
		}
	}

	public virtual String Value {
		get {
			return null;
		}
	}

	public virtual int Count {
		get {
			return 0;
		}
	}

	public int AsInt {
		get {
			return int.Parse(Value, CultureInfo.InvariantCulture);
		}
	}

	public long AsLong {
		get {
			return long.Parse(Value, CultureInfo.InvariantCulture);
		}
	}

	public JSONArray AsArray {
		get {
			return this as JSONArray;
		}
	}
}
}
