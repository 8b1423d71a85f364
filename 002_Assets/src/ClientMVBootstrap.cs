using System;
using Melvezo;
using UnityEngine;

/// <summary>
/// ClientMV 의 부트스트랩. InitialExecution 이 Application.productName("ClientMV") + "Bootstrap" 이름으로 찾습니다.
/// 첫 장면(StartScene)의 StartSceneModule 과, 그것이 주입받거나 찾는 모듈들을 등록합니다.
/// </summary>
public class ClientMVBootstrap : Bootstrap
{
	/// <summary>
	/// 등록 순서. StartSceneModule 은 OnRegistered() 에서 로딩을 시작하므로 마지막입니다.
	/// 이름으로 찾아 만들므로, 빌드에 아직 없는 모듈은 에러 로그만 남기고 건너뜁니다.
	/// </summary>
	public static readonly string[] StartModules =
	{
		"ClientMV.PlayerPrefsModule",
		"Melvezo.FpsModule",
		"ClientMV.MVSceneLoadModule",
		"Melvezo.HttpModule",
		"ClientMV.UI.Modal.ModalModule",
		"ClientMV.GraphicsConfigModule",
		"MVUIInputModule",
		"ClientMV.NativeConnectorModule",
		"Melvezo.ToyModule",
		"ClientMV.LoginModule",
		"ClientMV.AssetBundle.AssetBundleModule",
		"SELRINOR.Network.ServerDataModule",
		"ClientMV.MVStateModule",
		"ClientMV.StoryHistoryModule",
		"Melvezo.SeasonalControlModule",
		"ClientMV.CardRenewalModule",
		"ClientMV.StartSceneModule",
	};

	/// <summary>
	/// Modules marked [RegisterOnLoad] are registered before StartModules, so they exist before the
	/// modules in that list.
	/// </summary>
	public override void InitializeModule()
	{
		// [RegisterOnLoad] 모듈을 먼저 등록합니다. DontLoadOnPlayMode 인 모듈은 에디터의 플레이 모드에서 건너뜁니다.
		foreach (Type type in GameSystem.AssemblyCatalog.FindAttribute<RegisterOnLoadAttribute>())
		{
			var attribute = (RegisterOnLoadAttribute)Attribute.GetCustomAttribute(type, typeof(RegisterOnLoadAttribute));
			if (!(attribute.DontLoadOnPlayMode && Application.isEditor))
				GameSystem.RegisterModule((IModule)Activator.CreateInstance(type, true));
		}

		foreach (string name in StartModules)
		{
			Type type = UnityAssembly.Script.GetType(name);
			// A name that does not resolve, or resolves to a type that is not an IModule, is
			// logged and skipped. The rest still register.
			if (type == null || !typeof(IModule).IsAssignableFrom(type))
			{
				Debug.LogError("ClientMVBootstrap.InitializeModule(): No such module in the build: " + name);
				continue;
			}

			GameSystem.RegisterModule((IModule)Activator.CreateInstance(type, true));
			Debug.Log("ClientMVBootstrap: registered " + type.Name);
		}
	}
}
