using Melvezo;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Data
{
	public class KoreanFormatterTests
	{
		// "{0:을/를}" picks the particle by the last syllable's final consonant (numbers as read; "으로" not after ㄹ);
		// other formats stay as string.Format writes them.
		[Fact]
		public void ParticleFollowsTheFinalConsonantOfTheValue()
		{
			Assert.Equal("토르가 망치를 들었다", string.Format(KoreanFormatter.CurrentInfo, "{0:이/가} {1:을/를} 들었다", "토르", "망치"));
			// 3 is read 삼, which ends in a consonant, so it takes 은. 8 is read 팔, which ends in ㄹ,
			// so it takes 로 and not 으로.
			Assert.Equal("캡틴은 방패로, 3은 8로", string.Format(KoreanFormatter.CurrentInfo, "{0:은/는} {1:으로/로}, {2:는/은} {3:으로/로}", "캡틴", "방패", 3, 8));
			// The two forms may be given in either order. 별 ends in ㄹ, so it takes 로, and "0.00"
			// is formatted as string.Format formats it.
			Assert.Equal("별로 0.50", string.Format(KoreanFormatter.CurrentInfo, "{0:로/으로} {1:0.00}", "별", 0.5));
		}
	}
}
