using IxmeZa;
using UnityEngine;
using Xunit;

namespace Tests.Effects
{
	public class GradientTextureTest
	{
		// The duel characters' tint and the page-curl shadow read a gradient baked into a texture once and found again.
		[Fact]
		public void BakesTheGradientOnceAndFindsItAgain()
		{
			var gradient = new Gradient();
			gradient.SetKeys(
				new[] { new GradientColorKey(Color.black, 0f), new GradientColorKey(Color.white, 1f) },
				new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });

			var texture = gradient.CreateOrFindTexture(false);

			// Black at the left edge gives red 0; white at the right edge gives red 1, to 3
			// decimals.
			Assert.Equal(0f, texture.GetPixel(0, 0).r, 3);
			Assert.Equal(1f, texture.GetPixel(texture.width - 1, 0).r, 3);
			// The same gradient finds its baked texture again. A gradient with other keys gets a
			// texture of its own.
			Assert.Same(texture, gradient.CreateOrFindTexture(false));
			Assert.NotSame(texture, new Gradient().CreateOrFindTexture(false));
		}
	}
}
