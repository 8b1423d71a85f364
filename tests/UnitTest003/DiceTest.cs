/*
 * Rolls a weighted NonUniformDice, a NonUniformDiceFP whose weights come from a function, a coin,
 * and a two-of-five RandomCombination 200 times from one seeded Random. It checks that the same
 * seed repeats the draws, that zero-weight entries never come up, and that each pick is two
 * ascending numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrasaBex;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
	public class DiceTest
	{
		[Fact]
		public void DrawsFollowTheTableAndRepeatFromASeed()
		{
			var dice = new NonUniformDice<string>().Add(3, "a").Add(0, "never").Add(1, "b");
			var diceFP = new NonUniformDiceFP<string>(new[] { "x", "zero", "y" }, s => s == "zero" ? 0.0 : 0.5);
			var source = new List<int> { 1, 2, 3, 4, 5 };
			List<string> Draw(int seed)
			{
				var rnd = new Random(seed);
				// Each draw reads like "axH1,4": dice letter, FP letter, H or T, then the picks.
				// All four share rnd, so the call order shapes later values.
				return Enumerable.Range(0, 200).Select(_ => dice.Roll(rnd) + diceFP.Roll(rnd) + (rnd.ThrowCoin(0.5) ? "H" : "T") + string.Join(",", RandomCombination.Pick(source, 2, rnd))).ToList();
			}

			var draws = Draw(7);
			Assert.Equal(draws, Draw(7));
			Assert.DoesNotContain(draws, d => d.Contains("never") || d.Contains("zero"));
			// "by" needs the dice's b and the FP's y, and "axT" needs a, x and tails, so both
			// weighted entries of each table are seen.
			Assert.Contains(draws, d => d.StartsWith("by"));
			Assert.Contains(draws, d => d.StartsWith("axT"));
			// Substring(3) skips the three one-character prefixes.
			Assert.All(draws, d => { var picked = d.Substring(3).Split(',').Select(int.Parse).ToList(); Assert.Equal(2, picked.Count); Assert.True(picked[0] < picked[1]); });

			Assert.Throws<InvalidOperationException>(() => new NonUniformDice<int>().Roll(new Random(1)));
			// ToList enumerates the result, so the exception surfaces inside the lambda whether
			// Pick throws at once or lazily.
			Assert.Throws<ArgumentException>(() => RandomCombination.Pick(source, 6, new Random(1)).ToList());
		}
	}
}
