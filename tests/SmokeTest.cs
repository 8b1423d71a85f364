using Xunit;

namespace Tests
{
	public class SmokeTest
	{
		[Fact]
		public void HostStarts() => Assert.Equal(0, Host.Program.Main(new string[0]));
	}
}
