using UnityEngine;

namespace ClientMV
{
	/// <summary>
	/// 자이로스코프로 움직이는 배경(StartScene 의 Root/StartBackground). 일반 배경과 서로 바뀔 때의 페이드 시간을 정합니다.
	/// </summary>
	public class GyroscopeAffected : MonoBehaviour
	{
		public const float TransitionSeconds = 0.5f;
	}
}
