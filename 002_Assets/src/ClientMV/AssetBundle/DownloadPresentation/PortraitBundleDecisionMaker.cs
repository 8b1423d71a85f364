/*
 * Chooses a card asset bundle name for each swappable portrait so that no two portraits get the
 * same one. Decide fills one shuffled candidate list per portrait, then a backtracking search
 * writes its picks into the shared decisions array.
 */
using System.Collections.Generic;
using System.Linq;

namespace ClientMV.AssetBundle.DownloadPresentation
{
	public class PortraitBundleDecisionMaker
	{
		private List<string> validAssetBundleNames;
		private List<SwappablePortrait> portraits;

		/// <summary>
		/// Both arrays are indexed like portraits; decisions[i] stays null until portrait i gets a
		/// pick.
		/// </summary>
		private List<string>[] candidateLists;
		private string[] decisions;

		/// <summary>
		/// One generator shared by all instances.
		/// </summary>
		private static System.Random random = new System.Random();

		public PortraitBundleDecisionMaker(List<string> validAssetBundleNames, List<SwappablePortrait> portraits)
		{
			this.validAssetBundleNames = validAssetBundleNames;
			this.portraits = portraits;
		}

		/// <summary>
		/// With no full assignment the set comes back empty, not partial.
		/// </summary>
		public PortraitBundleSet Decide()
		{
			GenerateCandidateLists();

			PortraitBundleSet portraitBundleSet = new PortraitBundleSet();
			bool solutionFound = TryMakeCombinationRecursively(0);

			if (solutionFound)
			{
				for (int i = 0; i < portraits.Count; i++)
				{
					portraitBundleSet.Add(portraits[i], decisions[i]);
				}
			}

			return portraitBundleSet;
		}

		private void GenerateCandidateLists()
		{
			candidateLists = new List<string>[portraits.Count];
			decisions = new string[portraits.Count];

			for (int i = 0; i < portraits.Count; i++)
			{
				var candidates = TakeCandidatesFrom(portraits[i]);
				Shuffle(ref candidates);
				candidateLists[i] = candidates.ToList();
			}
		}

		/// <summary>
		/// Names queued on any portrait are excluded first; if none remain, only this portrait's
		/// own queued name is excluded; if still none remain, all available names are kept.
		/// </summary>
		private IEnumerable<string> TakeCandidatesFrom(SwappablePortrait portrait)
		{
			var availableCandidates = validAssetBundleNames.Intersect(portrait.WhiteList.SelectedCardAssetBundleNames);
			var candidatesWithoutCurrentlyShownCards = availableCandidates.Except(ListWithoutCurrentlyShown());

			bool isEveryCandidatesAlreadyShownInOtherSlot = !candidatesWithoutCurrentlyShownCards.Any();
			if (isEveryCandidatesAlreadyShownInOtherSlot)
			{
				candidatesWithoutCurrentlyShownCards = availableCandidates.Except(new string[] {CurrentlyShownCardBundleNameOf(portrait)});
			}

			return candidatesWithoutCurrentlyShownCards.Any() ? candidatesWithoutCurrentlyShownCards : availableCandidates;
		}

		private IEnumerable<string> ListWithoutCurrentlyShown()
		{
			return portraits.Select(process => CurrentlyShownCardBundleNameOf(process));
		}

		private string CurrentlyShownCardBundleNameOf(SwappablePortrait portrait)
		{
			return portrait.NextBundleToSwap == null ? string.Empty : portrait.NextBundleToSwap.CardAssetBundleName;
		}

		/// <summary>
		/// Example: portrait 0 has {A, B} shuffled A first, and portrait 1 has {A}. Depth 1 finds A
		/// taken, clears its slot and fails, so depth 0 retries with B and depth 1 takes A.
		/// </summary>
		private bool TryMakeCombinationRecursively(int currentDepth)
		{
			if (currentDepth >= candidateLists.Length)
			{
				return true;
			}

			List<string> candidates = candidateLists[currentDepth];

			foreach (string candidate in candidates)
			{
				if (decisions.Contains(candidate))
				{
					continue;
				}

				decisions[currentDepth] = candidate;

				if (TryMakeCombinationRecursively(currentDepth + 1))
				{
					return true;
				}
			}

			decisions[currentDepth] = null;
			return false;
		}

		/// <summary>
		/// Fisher–Yates shuffle; the caller's sequence is replaced by a new list.
		/// </summary>
		private void Shuffle(ref IEnumerable<string> shuffleTarget)
		{
			string[] array = shuffleTarget.ToArray();

			int n = array.Length;
			while (n > 1)
			{
				n--;
				int k = random.Next(n + 1);
				string value = array[k];
				array[k] = array[n];
				array[n] = value;
			}

			shuffleTarget = new List<string>(array);
		}
	}
}
