/*
 * Gathers web-page options through write-only setters and turns them into JSON with
 * NXPJSONStringBuilder in ToString. SchemeActions is the only value that can be read back.
 */
namespace WELVIVIK.Service
{
using UnityEngine;
using System;
using System.Collections.Generic;

public class OBSARIAWebInfo {
	private String url;
	private bool fullScreen;
	private String title;
	private String postData;
	private bool eventWeb;
	private Dictionary<String, String> headers;
	private List<OBSARIASchemeAction> schemeActions;

	public OBSARIAWebInfo(String url) {
		this.url = url;
	}

	public String Url {
		set {
			url = value;
		}
	}

	public bool FullScreen {
		set {
			fullScreen = value;
		}
	}

	public String Title {
		set {
			title = value;
		}
	}

	public String PostData {
		set {
			postData = value;
		}
	}

	public bool EventWeb {
		set {
			eventWeb = value;
		}
	}

	/// <summary>
	/// Keeps the caller's dictionary itself, so later SetHeader calls change that dictionary too.
	/// </summary>
	public Dictionary<String, String> Headers {
		set {
			headers = value;
		}
	}

	public List<OBSARIASchemeAction> SchemeActions{
		get {
			return schemeActions;
		}
		set {
			schemeActions = value;
		}
	}

	/// <summary>
	/// Creates the dictionary on first use and replaces an existing key, so setting "Accept" twice
	/// keeps only the second value where Add alone would throw.
	/// </summary>
	public void SetHeader(String headerKey, String headerValue) {
		if (headers == null) {
			headers = new Dictionary<String, String> ();
		}
		if (headers.ContainsKey (headerKey)) {
			headers.Remove (headerKey);
		}
		headers.Add (headerKey, headerValue);
	}

	public void AddSchemeAction(String scheme, System.Action<String, String> schemeAction) {
		if (schemeActions == null) {
			schemeActions = new List<OBSARIASchemeAction> ();
		}
		schemeActions.Add (new OBSARIASchemeAction (scheme, schemeAction));
	}

	public override String ToString() {
		NXPJSONStringBuilder builder = new NXPJSONStringBuilder ();
		builder.append ("url", url);
		builder.append ("fullScreen", fullScreen);
		// Null title and postData are left out; url, fullScreen and eventWeb are always written.
		if (title != null) {
			builder.append ("title", title);
		}
		if (postData != null) {
			builder.append ("postData", postData);
		}
		builder.append ("eventWeb", eventWeb);
		if (headers != null) {
			builder.append ("headers", headers);
		}
		// Each entry is the string from OBSARIASchemeAction.ToString, so the callbacks themselves
		// are not serialized.
		if (schemeActions != null) {
			List<System.Object> schemeActionList = new List<System.Object> ();
			for (int i = 0; i < schemeActions.Count; i++) {
				schemeActionList.Add (schemeActions[i].ToString());
			}
			builder.append ("schemeActions", schemeActionList);
		}
		return builder.ToString ();
	}
}
}
