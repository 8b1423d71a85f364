namespace ClientMV
{
	/// <summary>
	/// Dev Menu의 변수명은 <b>싱글톤 클래스.필드명</b>으로 구성되기 때문에 변수명으로 기능을 구분하기 힘듬.
	/// 비슷한 기능의 설정들을 DevVariableGroup을 오버라이딩하여 여기에 따로 그룹화시켜서 넣어둬야함.
	/// </summary>
	[Melvezo.DevVariableGroup]
	public static class UIOptions
	{
		/// <summary>
		/// Both displays are off by default and are toggled from the dev menu.
		/// </summary>
		public static bool ShowFps = false;
		public static bool ShowMemory = false;
	}
}
