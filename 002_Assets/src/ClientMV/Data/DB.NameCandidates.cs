using System.Collections.Generic;

namespace ClientMV.Data
{
	public static partial class DB
	{
		// 자동 생성 닉네임의 앞부분 후보 (키). 등록 화면의 자동 생성 버튼이 하나를 골라 뒤에 임의의 문자를 붙입니다
		public static Dictionary<string, string> NameCandidates { get; private set; }

		static partial void CreateNameCandidates()
		{
			NameCandidates = IxmeZa.BundleResources.LoadJson<Dictionary<string, string>>("Data/NameCandidates")
				?? new Dictionary<string, string>();
		}
	}
}
