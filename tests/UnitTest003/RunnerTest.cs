/*
 * Defines a fixture of DrasaBex-attributed tests, extracts them with TestExtractor, and runs them
 * with ConsoleRunner while Console.Out is redirected to a StringWriter. It then checks the pass
 * and fail counts and the printed report. A second test checks that Assert.MustThrow suppresses
 * the dialog policy only while its action runs. The Console collection disables parallelization
 * because these tests swap the process-wide Console.Out.
 */
using System;
using System.IO;
using System.Linq;
using DrasaBex;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
	public class RunnerFixturePoint
	{
		public int X;
	}

	// Tests the DrasaBex runner finds and runs; xunit does not run these itself.
	public class RunnerFixture
	{
		[DrasaBex.Test]
		public void Passes() => DrasaBex.Assert.Equal(2, 1 + 1);

		[DrasaBex.Test]
		public void Fails() => DrasaBex.Assert.ReflectionEqual(new RunnerFixturePoint { X = 1 }, new RunnerFixturePoint { X = 2 }, false);

		/// <summary>
		/// Extracting with slow true yields three tests. The run on the false set counts only one
		/// pass and one fail, so this one is left out.
		/// </summary>
		[DrasaBex.Test(slow: true)]
		public void Slow() { }
	}

	[CollectionDefinition("Console", DisableParallelization = true)]
	public class ConsoleCollection { }

	[Collection("Console")]
	public class RunnerTest
	{
		[Fact]
		public void ConsoleRunnerRunsExtractedTestsAndCounts()
		{
			// Filtering to RunnerFixture keeps tests elsewhere in this assembly out of the counts.
			TestEntry[] Extract(bool slow) => TestExtractor.ExtractTests(typeof(RunnerFixture).Assembly, slow).Where(e => e.Type == typeof(RunnerFixture)).ToArray();
			Assert.Equal(3, Extract(true).Length);
			var fast = Extract(false);

			var runner = new ConsoleRunner();
			var output = new StringWriter();
			var console = Console.Out;
			Console.SetOut(output);
			// Restoring in finally puts the real console back even if Run throws.
			try { runner.Run(fast); }
			finally { Console.SetOut(console); }

			var text = output.ToString();
			Assert.Equal(1, runner.PassCount);
			Assert.Equal(1, runner.FailCount);
			Assert.Contains("[PASS] Tests.RunnerFixture.Passes", text);
			Assert.Contains("[FAIL] Tests.RunnerFixture.Fails", text);
			// The failure names the differing field by its path from root, followed by both
			// values.
			Assert.Contains("root.X = 1 : 2", text);
			Assert.Contains("1 PASS, 1 FAIL.", text);
		}

		[Fact]
		public void MustThrowSuppressesThePolicyWhileItsCodeRuns()
		{
			bool suppressedInside = false;
			DrasaBex.Assert.MustThrow(() => { suppressedInside = DrasaBex.Assert.AssertDialogBoxPolicy.IsSuppressed(); throw new InvalidOperationException("boom"); }, "boom");
			Assert.True(suppressedInside);
			Assert.False(DrasaBex.Assert.AssertDialogBoxPolicy.IsSuppressed());
			// MustThrow itself fails with AssertException when the action throws nothing.
			Assert.Throws<AssertException>(() => DrasaBex.Assert.MustThrow(() => { }, "boom"));
		}
	}
}
