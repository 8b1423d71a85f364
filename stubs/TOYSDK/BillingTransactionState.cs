// Stands in for the TOY SDK (NP account sign-in, billing, push): the state of a store transaction (billing answers unpaid).
namespace WELVIVIK
{
public enum BillingTransactionState {
	kBillingTransactionStateUnpaid,
	kBillingTransactionStatePaid,
}
}
