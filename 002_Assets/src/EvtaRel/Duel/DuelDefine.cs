/*
 * Duel enums with fixed numeric values: shield kinds and knockout reasons.
 */
namespace EvtaRel.Duel
{
	public enum ShieldType
	{
		NormalShield = 0,
		InfiniteShield = 1,
		SeraphimShield = 2,
	}

	public enum KnockoutReason
	{
		Battle = 0,
		EventCard = 1,
		Trigger = 2,
		Debuff = 3,
		SlotDamage = 4,
		Collision = 5,
	};
}
