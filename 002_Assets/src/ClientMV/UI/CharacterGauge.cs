using EvtaRel.Data;
using Melvezo;
using UnityEngine;

namespace ClientMV.UI
{
	/// <summary>
	/// 체력, 파워 게이지 및 레인지 아이콘이 담긴 게이지
	/// </summary>
	public class CharacterGauge : MonoBehaviour
	{
		[SerializeField]
		private MeterBase healthMeter;

		[SerializeField]
		private MeterBase attackMeter;

		[SerializeField]
		private RectTransform rangeIconGroup;
		
		/// <summary>
		/// 기본값 세팅
		/// </summary>
		public void Init(int healthMax, CardType cardType_)
		{
			healthMeter.SetValueAndRange(0, 0, healthMax);
			// Attack has no per-character maximum, so a fixed bound of 9999 is used.
			attackMeter.SetValueAndRange(0, 0, 9999);
			// Range icons show only for RangeCharacterCard and stay hidden for every other card
			// type.
			rangeIconGroup.SetActive(cardType_ == CardType.RangeCharacterCard);
		}

		public void SetHPMax(int maxHP)
		{
			// Passes zeros as Init does, so call SetHP afterwards to show current health.
			healthMeter.SetValueAndRange(0f, 0f, maxHP);
		}

		/// <summary>
		/// Health 값을 갱신합니다.
		/// </summary>
		/// <param name="value">값</param>
		/// <param name="durationSec">보간하여 변경할 시간, 기본 값은 0</param>
		public void SetHP(int value, float durationSec = 0.0f)
		{
			healthMeter.Value = value;
		}

		/// <summary>
		/// Attack 값을 갱신합니다.
		/// </summary>
		/// <param name="value">값</param>
		/// <param name="baseAtk">기본 공격력</param>
		/// <param name="enhancedAttack">강화된 공격력 </param>
		/// <param name="durationSec">보간하여 변경할 시간, 기본 값은 0</param>
		public void SetAttack(int value, int baseAtk, int enhancedAttack, float durationSec = 0.0f)
		{
			attackMeter.Value = value;
		}
	}
}
