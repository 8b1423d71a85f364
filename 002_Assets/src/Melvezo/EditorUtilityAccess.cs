namespace Melvezo
{
	/// <summary>
	/// 에디터(UnityEditor.EditorUtility) 접근. 에디터가 없는 플레이어에서는 할 일이 없습니다.
	/// </summary>
	public static class EditorUtilityAccess
	{
		/// <summary>
		/// 에셋이 바뀌었음을 에디터에 알립니다(저장 대상). 플레이어에서는 저장할 에셋이 없습니다.
		/// </summary>
		public static void SetDirty(UnityEngine.Object target)
		{
		}
	}
}
