// Stands in for the Tapjoy SDK: a placement (a spot in the game where Tapjoy content may show).
// No Tapjoy server answers here, so no placement ever gets content and its events are not raised.
namespace TapjoyUnity
{
using System;

public class TJPlacement {
	public static event Action<TJPlacement> OnContentReady;
	public static event Action<TJPlacement, TJActionRequest, String> OnPurchaseRequest;

	private String name;

	private TJPlacement(String name) {
		this.name = name;
	}

	public static TJPlacement CreatePlacement(String name) {
		return new TJPlacement(name);
	}

	public String GetName() {
		return name;
	}

	public void RequestContent() {
	}

	public void ShowContent() {
	}
}
}
