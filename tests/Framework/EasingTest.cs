using Melvezo;
using Xunit;

namespace Tests.Framework
{
	public class EasingTest
	{
		// InOut runs In over the first half and Out over the second; Select gives the named equation.
		[Fact]
		public void InOutEasesInThenOut()
		{
			var quadInOut = Easing.Select(Easing.Equation.QuadInOut);

			// The first half is 2t², 2 × 0.0625 = 0.125. The second half mirrors it: 1 − 2 × 0.25²
			// = 0.875.
			Assert.Equal(0.125f, quadInOut(0.25f), 4);
			Assert.Equal(0.5f, quadInOut(0.5f), 4);
			Assert.Equal(0.875f, quadInOut(0.75f), 4);
			// Time 1.5 of 2 is t = 0.75, eased to 0.875. From 10 toward 30 (a change of 20) that
			// gives 27.5.
			Assert.Equal(10f + 20f * 0.875f, Easing.QuadInOut(1.5f, 10f, 30f, 2f), 4);
		}
	}
}
