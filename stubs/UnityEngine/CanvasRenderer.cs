// Stands in for the Unity engine: UnityEngine.CanvasRenderer, what draws a UI Graphic (colour and alpha kept; nothing is drawn).
namespace UnityEngine
{
	public sealed class CanvasRenderer : Component
	{
		private Color colorValue = Color.white;

		public bool cull { get; set; }

		public void SetColor(Color color) => colorValue = color;

		public Color GetColor() => colorValue;

		public void SetAlpha(float alpha) => colorValue.a = alpha;

		public float GetAlpha() => colorValue.a;
	}
}
