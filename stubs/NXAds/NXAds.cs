// Stands in for the publisher's ad-tracking SDK (com.nexon.mpub.NXAds): no ad or tracking server is
// reached, so the user id, events and purchases handed to it go nowhere and no ad is shown.
namespace com.nexon.mpub
{
using System;

public class NXAds {
	public static readonly NXAds instance = new NXAds();

	private NXAds() {
	}

	public void setUserId(String userId) {
	}

	public void trackingEvent(String eventName) {
	}

	public void trackingPurchase(String productId, double price, String currencyCode) {
	}
}
}
