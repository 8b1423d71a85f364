using System.Collections.Generic;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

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

		/// <summary>
		/// 기능 버튼을 표의 상태대로 둡니다: Enable 은 보이고 눌리고, Disable 은 보이지만 눌리지 않고, Hide 는 숨깁니다. 표에 없는 기능(None)은 그대로 둡니다.
		/// </summary>
		public static void SetFeatureButtonState(string featureName, GameObject button)
		{
			var selectable = button.GetComponent<Selectable>();
			switch (Get(featureName))
			{
				case FeatureOption.Enable:
					button.SetActive(true);
					if (selectable != null)
					{
						selectable.interactable = true;
					}
					break;
				case FeatureOption.Disable:
					button.SetActive(true);
					if (selectable != null)
					{
						selectable.interactable = false;
					}
					break;
				case FeatureOption.Hide:
					button.SetActive(false);
					break;
			}
		}

		// 다른 판의 이름: 기능 상태 (Open = Enable)
		public static class Value
		{
			public const FeatureOption Open = FeatureOption.Enable;
		}

		// 다른 판의 이름: 기능별 속성 (nameof(FeatureMatrix.Debug) 로 기능 이름을 씁니다)
		public static FeatureOption Debug
		{
			get { return Get(nameof(Debug)); }
		}

		// 다른 판의 모양: 기능마다 이름이 같은 enum 으로 상태를 읽습니다 (Get<FeatureMatrix.TestingModule>() == TestingModule.Enable)
		public enum TestingModule
		{
			Enable = (int)FeatureOption.Enable,
			Disable = (int)FeatureOption.Disable,
			Hide = (int)FeatureOption.Hide,
			None = (int)FeatureOption.None,
		}

		public static T Get<T>() where T : struct, System.Enum
		{
			return (T)System.Enum.ToObject(typeof(T), (int)Get(typeof(T).Name));
		}
	}
}
