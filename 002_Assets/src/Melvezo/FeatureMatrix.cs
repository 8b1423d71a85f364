using System.Collections.Generic;
using IxmeZa;

namespace Melvezo
{
	/// <summary>
	/// 기능별 공개 상태(FeatureOption) 표. Data/FeatureMatrixData 에 기능 이름마다 서버 종류(설정 "FeatureMatrix": Dev, Master, Release ...)별 상태가 있습니다.
	/// 표에 없는 기능은 None.
	/// </summary>
	public static class FeatureMatrix
	{
		const string DataPath = "Data/FeatureMatrixData";
		const string DefaultServer = "Release";

		static Dictionary<string, Dictionary<string, FeatureOption>> matrix;

		// 다른 판의 이름: 기능 상태 (Activation = Enable)
		public static class State
		{
			public const FeatureOption Activation = FeatureOption.Enable;
		}

		public static FeatureOption Get(string featureName)
		{
			if (matrix == null)
			{
				matrix = BundleResources.LoadEncodedJson<Dictionary<string, Dictionary<string, FeatureOption>>>(DataPath);
				if (matrix == null)
				{
					return FeatureOption.None;
				}
			}

			Dictionary<string, FeatureOption> options;
			if (!matrix.TryGetValue(featureName, out options))
			{
				return FeatureOption.None;
			}

			var server = GameSystem.Config != null ? GameSystem.Config.Get("FeatureMatrix") : null;
			FeatureOption option;
			if (options.TryGetValue(string.IsNullOrEmpty(server) ? DefaultServer : server, out option))
			{
				return option;
			}
			return FeatureOption.None;
		}
	}
}
