/*
 * Scores card abilities for the AI by reflection. A private static method whose name equals a
 * card's name serves as that card's scorer. Both public entry points first fill a cached list of
 * these methods. IsEdgeCase then checks for a name match, and CalculateCardAbility invokes the
 * matching method with the before and after duel states, returning 0 when nothing matches.
 */
using System.Reflection;
using System;
using System.Collections.Generic;
using EvtaRel.Data;
using System.Linq;
using EvtaRel.Duel.Action;

namespace EvtaRel.Duel.AI
{
	static class CardAbilityCalculator
	{
		static List<MethodInfo> methodInfos;

		public static bool IsEdgeCase(string cardName)
		{
			InitMethodInfos();
			return methodInfos.Exists(x => x.Name == cardName);
		}

		public static float CalculateCardAbility(Duel before, Duel after, PlayerNo playerNo, IDuelAction duelAction, CardData cardData)
		{
			InitMethodInfos();
			foreach (MethodInfo methodInfo in methodInfos)
			{
				if(methodInfo.Name == cardData.name)
				{
					// A scorer must take exactly these four arguments and return float, because
					// the boxed result is unboxed straight to float.
					return (float)methodInfo.Invoke(null, new object[] { before, after, playerNo, duelAction});
				}
			}
			return 0f;
		}

		static void InitMethodInfos()
		{
			// The list is filled on first use and reused by every later call.
			if(methodInfos == null)
				methodInfos = new List<MethodInfo>(typeof(CardAbilityCalculator).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
		}

		/// <summary>
		/// Returns 1 when a character of playerNo that was silenced before is present afterwards
		/// without silence, matched by CardId; otherwise it returns 0.
		/// </summary>
		static float RewindTime(Duel before, Duel after, PlayerNo playerNo, IDuelAction duelAction)
		{
			var beforeCharacters = before.Battlefield.GetCharacterSlots(playerNo).Select(x => x.GetCharacter()).Where(x => x.HasCondition<SilenceCondition>()).ToList();
			return after.Battlefield.GetCharacterSlots(playerNo).Select(x => x.GetCharacter()).Where(x => !x.HasCondition<SilenceCondition>()).Where(x => beforeCharacters.Exists(y => y.CardId == x.CardId)).Count() > 0 ? 1 : 0;
		}

		/// <summary>
		/// Returns -1 when the target character belongs to the other player, 2 for the player's own
		/// unsilenced character with EveryTurn, and 0 otherwise.
		/// </summary>
		static float AsgardianHealingChalice(Duel before, Duel after, PlayerNo playerNo, IDuelAction duelAction)
		{
			if (duelAction is DuelActionUseActionCard)
			{
				var duelActionUseActionCard = duelAction as DuelActionUseActionCard;
				var selectedCharacter = before.Battlefield.GetSlot(duelActionUseActionCard.targetSlotEnum.Value).GetCharacter();
				if (selectedCharacter.Controller != playerNo)
				{
					return -1;
				}
				else if (selectedCharacter.CardData.AbilityList.Exists(x => x == AbilityTag.EveryTurn) && !selectedCharacter.HasCondition<SilenceCondition>())
				{
					return 2;
				}
			}
			return 0f;
		}

		static float DoctorStrangeSheriffStephenVincentStrange(Duel before, Duel after, PlayerNo playerNo, IDuelAction duelAction)
		{
			int count = before.Battlefield.GetCharacterSlots(playerNo).Select(x => x.GetCharacter()).Where(x => x.CardData.AbilityList.Exists(y => y == AbilityTag.AtSummon)).Count();

			if (count <= 0)
			{
				return 0;
			}
			// For example, three AtSummon characters give 0.9 + 0.3 = 1.2, and one gives 1.0.
			return 0.9f + count * 0.1f;

		}

		/// <summary>
		/// The score is constant whatever the states or the action.
		/// </summary>
		static float ShadowStrike(Duel before, Duel after, PlayerNo playerNo, IDuelAction duelAction)
		{
			return 2;
		}

		static float CatBurglar(Duel before, Duel after, PlayerNo playerNo, IDuelAction duelAction)
		{
			return 2;
		}
	}
}
