/*
 * Scenario condition that passes on turns repeating every Interval turns from StartTurn, counted
 * on the raw duel turn rather than a campaign-relative one.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsRepeatTurn : ICondition
	{
		[JsonProperty]
		public int StartTurn;

		[JsonProperty]
		public int Interval;

        [JsonProperty]
		public int AlreadyCheckTurn = -1;

        [JsonProperty]
        public int AlreadyCheckStep = -1;

		public IsRepeatTurn()
		{
		}

		public bool Check(Duel duel)
		{
            // If the stored step and turn both equal the duel's current ones, the check returns
            // false before any turn arithmetic.
            if (AlreadyCheckStep == duel.CampaignStep && AlreadyCheckTurn == duel.Turn)
            {
                return false;
            }

			if (duel.Turn >= StartTurn)
			{
				// An Interval of 0 or 1 makes every turn from StartTurn onward pass, and it also
				// avoids a modulo by zero.
				if (Interval <= 1) {
					return true;
				}

				// With StartTurn 3 and Interval 2, turns 3, 5 and 7 pass and turn 4 fails.
				return (duel.Turn - StartTurn) % Interval == 0;
			}

			return false;
		}
	}
}
