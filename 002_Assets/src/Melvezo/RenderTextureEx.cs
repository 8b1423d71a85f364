/*
 * Saves and restores RenderTexture.active on a static stack. Nested PushActive/PopActive pairs
 * restore each previous target in reverse order, so every push needs a matching pop.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// RenderTexture.active 를 바꿨다가 되돌립니다.
	/// </summary>
	public static class RenderTextureEx
	{
		private static readonly Stack<RenderTexture> activeStack = new Stack<RenderTexture>();

		public static void PushActive(RenderTexture rt)
		{
			activeStack.Push(RenderTexture.active);
			RenderTexture.active = rt;
		}

		public static void PopActive()
		{
			RenderTexture.active = activeStack.Pop();
		}
	}
}
