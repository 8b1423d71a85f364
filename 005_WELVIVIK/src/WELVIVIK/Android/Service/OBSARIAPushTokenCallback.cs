/*
 * Receives a push token from Java through a proxy for the named listener interface, and passes it
 * to the action given at construction.
 */
namespace WELVIVIK.Android.Service
{
using UnityEngine;
using System;

public class OBSARIAPushTokenCallback : AndroidJavaProxy {
	public const String PUSH_TOKEN_LISTENER = "kr.co.cyletix.npaccount.listener.OBSARIAPushTokenListener";
	private Action<String> action;

	public OBSARIAPushTokenCallback(Action<String> action) : base(PUSH_TOKEN_LISTENER) {
		this.action = action;
	}

	/// <summary>
	/// Java looks up this method by name, and the token is passed to OBSARIAToyMainThread.Execute
	/// instead of calling the action here.
	/// </summary>
	private void onResult(String pushToken) {
		OBSARIAToyMainThread.Execute(action, pushToken);
	}
	AndroidJavaObject toString() {	// Return a string object
		return new AndroidJavaObject("java.lang.String", typeof(OBSARIAPushTokenCallback).ToString());
	}
}
}
