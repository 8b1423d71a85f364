namespace Melvezo
{
	/// <summary>
	/// 네 변(left, top, right, bottom)으로 나타낸 float 사각형. 화면 비율(0~1) 영역 등에 씁니다.
	/// </summary>
	public struct RectF
	{
		public float left;
		public float top;
		public float right;
		public float bottom;

		public RectF(float left, float top, float right, float bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}

		public float Width { get { return right - left; } }

		public float Height { get { return bottom - top; } }
	}
}
