// Stands in for the TOY SDK (NP account sign-in, billing, push): its push registration. No push
// server is reached: the device gets a token here, and it comes back through the Java push-token
// listener (WELVIVIK's OBSARIAPushTokenCallback) as the phone's SDK hands it over.
namespace WELVIVIK
{
using System;
using SimpleJSON;
using UnityEngine;
using WELVIVIK.Android.Service;

public class Toy {
	private static Toy instance;

	public static Toy Instance {
		get {
			if (instance == null) {
				instance = new Toy();
			}
			return instance;
		}
	}

	private String pushToken;

	// No remote message comes here, so onPushReceiveResult and onMessageReceived are never called.
	public void PushInit(Action<bool> onPushReceiveResult, Action<String> onTokenReceived, Action<JSONNode> onMessageReceived, Action<bool> onInitResult, bool foreground, String senderId) {
		if (pushToken == null) {
			pushToken = Guid.NewGuid().ToString("N");
		}
		AndroidJavaProxy listener = new OBSARIAPushTokenCallback(onTokenReceived);
		listener.Invoke("onResult", new object[] { pushToken });
		onInitResult(true);
	}
}
}
