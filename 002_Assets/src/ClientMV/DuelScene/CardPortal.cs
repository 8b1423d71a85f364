using EvtaRel;
using UnityEngine;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// 번개전 전장의 카드 포탈(카드 휠) 표시: 어느 플레이어의 포탈인지 가진다 (EvtaRel.Duel.CardPortal 의 뷰)
	/// </summary>
	public class CardPortal : MonoBehaviour
	{
		public PlayerNo PlayerNo { get; private set; }

		public void SetPlayer(PlayerNo playerNo)
		{
			PlayerNo = playerNo;
		}
	}
}
