/*
 * Checks two DrasaBex behaviours. ReflectionEqual must report -1L and 0L as different, and
 * ConsoleRunner must run a Test method declared on a static class, with its console output
 * discarded.
 */
using System;
using System.IO;
using System.Linq;
using DrasaBex;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
	// A test the DrasaBex runner finds in a static class; xunit does not run it itself.
	public static class StaticRunnerFixture
	{
		[DrasaBex.Test]
		public static void Passes() => DrasaBex.Assert.IsTrue(true);
	}

	/// <summary>
	/// The shared Console collection keeps this class from running in parallel with RunnerTest,
	/// since both swap Console.Out.
	/// </summary>
	[Collection("Console")]
	public class UnitTest003SweepTests
	{
		[Fact]
		public void ReflectionEqualTellsLongsWithTheSameHashApart()
		{
			// In .NET, -1L and 0L both hash to 0, so the assert must compare the values themselves
			// to throw.
			Assert.Throws<AssertException>(() => DrasaBex.Assert.ReflectionEqual(-1L, 0L, false));
		}

		[Fact]
		public void ConsoleRunnerRunsAStaticClassesTestWithoutAnInstance()
		{
			var runner = new ConsoleRunner();
			var console = Console.Out;
			Console.SetOut(new StringWriter());
			try { runner.Run(TestExtractor.ExtractTests(typeof(StaticRunnerFixture).Assembly).Where(e => e.Type == typeof(StaticRunnerFixture))); }
			finally { Console.SetOut(console); }

			Assert.Equal(1, runner.PassCount);
		}
	}
}
