using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV.Protocol
{
	public enum SellingCycle
	{
		Always, // 항상
		Shop, // 상점 오픈 후 한번
		Daily, // 매일
		Monthly, // 매달
		Day28, // 28일 간격
		Once, // 최초 한번
		/// <summary>
		/// Keep Count last so that its value, 6, equals the number of cycles above it.
		/// </summary>
		Count
	};
}
