/*
 * Bridges a Java scheme-action listener to a C# callback: Unity's AndroidJavaProxy forwards Java
 * calls on the named interface to the C# method with the same name, so actionPerformed receives
 * the scheme and its data.
 */
namespace WELVIVIK.Android
{
using UnityEngine;
using System;

public class OBSARIAWebSchemeActionCallback : AndroidJavaProxy {

	private const String SCHEME_ACTION_LISTENER = "kr.co.cyletix.mdev.android.web.OBSARIAWebSchemeActionListener";
	private Action<String, String> action;

	public OBSARIAWebSchemeActionCallback(Action<String, String> action) : base(SCHEME_ACTION_LISTENER) {
		this.action = action;
	}

	/// <summary>
	/// Java finds this method by name and parameter list, so renaming it breaks the callback; the
	/// action is passed to OBSARIAToyMainThread.Execute instead of being called here.
	/// </summary>
	private void actionPerformed(String scheme, String schemeData) {
		OBSARIAToyMainThread.Execute(action, scheme, schemeData);
	}

	AndroidJavaObject toString() {	// Return a string object
		return new AndroidJavaObject("java.lang.String", typeof(OBSARIAWebSchemeActionCallback).ToString());
	}
}
}
