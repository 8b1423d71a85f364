// Stands in for the TOY SDK (NP account sign-in, billing, push): what a purchase asks the store for.
namespace WELVIVIK
{
using System;
using System.Collections.Generic;

public class OBSARIAPaymentInfo {
	public String ProductId { get; private set; }
	public Dictionary<String, String> Meta { get; set; }
	public Dictionary<String, String> ServicePayload { get; set; }
	public String CharacterId { get; set; }

	public OBSARIAPaymentInfo(String productId) {
		ProductId = productId;
	}
}
}
