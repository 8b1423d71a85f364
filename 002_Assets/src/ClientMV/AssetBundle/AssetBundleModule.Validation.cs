using System.IO;
using System.Linq;
using Melvezo;

namespace ClientMV.AssetBundle
{
	// AssetBundleModule 의 번들 확인: 번들 하나가 쓸 수 있는지, 로딩이 끝났는지, 번들 안의 에셋 이름들.
	public partial class AssetBundleModule
	{
		// 패치로 덧붙는 번들의 이름 끝 ("images/cutscene/leaderget_patch").
		public const string PATCH_BUNDLE_SUFFIX = "_patch";

		// 번들 하나를 쓸 수 있는지(이 기기의 번들 폴더에 있는지) 묻습니다.
		public class ValidBundleQuery : QueryBase
		{
			public string BundleNameToCheckValidation;
			public bool IsValid;
		}

		[Handler]
		bool OnQuery(ValidBundleQuery query)
		{
			query.IsValid = IsAssetBundleExists(query.BundleNameToCheckValidation);
			return true;
		}

		/// <summary>
		/// 받을 번들을 다 받았는지: 이 기기의 폴더를 쓰므로 Initialize 가 끝나면 다 받은 것입니다.
		/// </summary>
		public bool IsDownloadCompleted
		{
			get { return initializeDone; }
		}

		/// <summary>
		/// 번들 안의 에셋 이름들. nameOnly 이면 경로와 확장자를 뺀 이름만. 번들이 없으면 빈 배열.
		/// </summary>
		public string[] GetAllAssetNames(string bundleName, bool nameOnly = false)
		{
			if (bundleName == null || SettleAssetBundle(bundleName) == false)
				return new string[0];

			var names = bundles[bundleName].AssetBundle.GetAllAssetNames();
			return nameOnly ? names.Select(Path.GetFileNameWithoutExtension).ToArray() : names;
		}
	}
}
