using ClientMV.Data;

namespace ClientMV.AssetBundle
{
	// 번들을 적재한 뒤 그 번들로 만드는 기획 데이터 (DB 의 두 단계)
	public partial class AssetBundleModule
	{
		// 앱에 포함된 번들만으로 만들 수 있는 데이터
		public void InitRelatedModulesAfterSettleAppBundles()
		{
			DB.PreAssetBundleInit();
		}

		// 나머지 번들을 받은 뒤에 만드는 데이터
		public void InitRelatedModulesAfterSettleOtherBundles()
		{
			DB.PostAssetBundleInit();
		}
	}
}
