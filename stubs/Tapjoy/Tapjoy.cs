// Stands in for the Tapjoy SDK (ads, offers, event tracking): no Tapjoy server is reached, so
// connecting succeeds at once; the device's push token is kept, and events and purchases tracked go nowhere.
namespace TapjoyUnity
{
using System;

public static class Tapjoy {
	public static bool IsConnected { get; private set; }

	public static void Connect() {
		IsConnected = true;
	}

	public static String DeviceToken { get; private set; }

	public static void SetDeviceToken(String deviceToken) {
		DeviceToken = deviceToken;
	}

	public static void SetUserCohortVariable(int variableIndex, String value) {
	}

	public static void TrackEvent(String category, String name) {
	}

	public static void TrackPurchase(String productId, String currencyCode, double price) {
	}
}
}
