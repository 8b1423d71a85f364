using System;
using System.Globalization;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// 시즌 꾸밈(스플래시 이미지, 메뉴 배너). 앱에 든 시즌 리소스(Resources/Seasonal)는 시즌 번들 배치 전날부터 배치일까지만 씁니다.
	/// 배치일은 Resources/Seasonal/SettleDate 에 "yyyy-MM-dd"(UTC)로 적혀 있고, 배너 프리팹은 Resources/Seasonal/Prefabs/{이름} 입니다.
	/// </summary>
	public class SeasonalControlModule : Module
	{
		private const string SETTLE_DATE_PATH = "Seasonal/SettleDate";
		private const string PREFAB_PATH_FORMAT = "Seasonal/Prefabs/{0}";

		/// <summary>
		/// 오늘(UTC)이 시즌 번들 배치 전날부터 배치일 사이인지. 배치일이 적혀 있지 않으면 false.
		/// </summary>
		public static bool VerifyDatesBeforeBundleSettle()
		{
			var settleDateText = Resources.Load<TextAsset>(SETTLE_DATE_PATH);
			DateTime settleDate;
			if (settleDateText == null
				|| DateTime.TryParseExact(settleDateText.text.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture,
					DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out settleDate) == false)
			{
				return false;
			}

			var today = DateTime.UtcNow.Date;
			return today >= settleDate.AddDays(-1) && today <= settleDate;
		}

		/// <summary>
		/// 시즌 기간에 쓸 배너 프리팹의 리소스 경로. 시즌이 아니거나 그 프리팹이 없으면 null.
		/// </summary>
		public string GetPrefabPath(string name)
		{
			if (VerifyDatesBeforeBundleSettle() == false)
				return null;

			var path = string.Format(PREFAB_PATH_FORMAT, name);
			return Resources.Load<GameObject>(path) != null ? path : null;
		}
	}
}
