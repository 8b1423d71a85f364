using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// ProjectileController 의 인스펙터 항목: 도착하면 끌 오브젝트들과, 도착 뒤 풀에 돌려주기까지의 시간
	/// </summary>
	public partial class ProjectileController
	{
		[SerializeField]
		List<GameObject> OnArriveOff = new List<GameObject>();

		[SerializeField]
		float DespawnDelay = 0f;
	}
}
