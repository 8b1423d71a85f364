namespace Melvezo
{
	/// <summary>
	/// 개발용 변수([DevVariableGroup] 클래스의 static 필드)의 편집 방법. [DevVariableRange]가 슬라이더 범위를 적어 둡니다.
	/// </summary>
	public class DevVariable
	{
		public class SliderDesc
		{
			public int IntMin;
			public int IntMax;
			public int IntStep;
			public float FloatMin;
			public float FloatMax;
			public float FloatStep;
			public string FormatString;
		}
	}
}
