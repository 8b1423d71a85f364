/*
 * Pairs a URL scheme with the callback for it; both are set once in the constructor and exposed
 * read-only.
 */
namespace WELVIVIK.Service
{
using UnityEngine;
using System;

public class OBSARIASchemeAction {
	private String scheme;
	private Action<String, String> schemeAction;

	public OBSARIASchemeAction(String scheme, Action<String, String> schemeAction) {
		this.scheme = scheme;
		this.schemeAction = schemeAction;
	}

	public String Scheme {
		get {
			return scheme;
		}
	}

	public Action<String, String> SchemeAction {
		get {
			return schemeAction;
		}
	}

	/// <summary>
	/// Only the scheme goes into the JSON text; the delegate is left out.
	/// </summary>
	public override String ToString() {
		NXPJSONStringBuilder builder = new NXPJSONStringBuilder();
		builder.append("scheme", scheme);
		return builder.ToString();
	}
}
}
