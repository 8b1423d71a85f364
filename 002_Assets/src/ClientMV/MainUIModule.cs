using System.Collections.Generic;
using Melvezo;
using UnityEngine;
using UnityEngine.SceneManagement;
using ClientMV.UI.MainMenu;

namespace ClientMV
{
	/// <summary>
	/// MainUI 씬(하단 메인 메뉴와 그 캔버스들). StartSceneModule 이 MainUI 씬을 읽은 뒤 등록합니다.
	/// 씬의 오브젝트를 DontDestroyOnLoad 로 옮겨 장면이 바뀌어도 남기고, 빈 MainUI 씬은 SceneManagerEx.RemoveEmptyScenes() 가 내립니다.
	/// </summary>
	public class MainUIModule : Module
	{
		public const string SCENE_NAME = "MainUI";

		private readonly List<Canvas> canvases = new List<Canvas>();
		private BottomMainMenu bottomMainMenu;

		public override void OnRegistered()
		{
			Scene scene = SceneManager.GetSceneByName(SCENE_NAME);
			if (!scene.IsValid())
			{
				Debug.LogError("MainUIModule: " + SCENE_NAME + " is not loaded");
				return;
			}

			foreach (GameObject root in scene.GetRootGameObjects())
			{
				canvases.AddRange(root.GetComponentsInChildren<Canvas>(true));
				if (bottomMainMenu == null)
				{
					bottomMainMenu = root.GetComponentInChildren<BottomMainMenu>(true);
				}

				Object.DontDestroyOnLoad(root);
			}

			UpdateCanvasCamera();
		}

		// 하단 메인 메뉴의 버튼(GNBButtonView: "MainMenu/" + ButtonType). 하단 메뉴는 상태마다 보이므로 MainUI 의 이 모듈이 받아 그 버튼의 상태로 옮깁니다 (ReddotIndicatorModule.UpdateBottomMenuIndicator 의 버튼과 상태)
		[Handler("MainMenu/Mission")]
		private void OnMission(MVUIInputModule.MVUIClick msg) { MoveToHelper.MoveToScene(MVStateModule.State.MainMenu, null); }

		[Handler("MainMenu/Battle")]
		private void OnBattle(MVUIInputModule.MVUIClick msg) { MoveToHelper.MoveToScene(MVStateModule.State.Battle, null); }

		[Handler("MainMenu/DeckEditor")]
		private void OnDeckEditor(MVUIInputModule.MVUIClick msg) { MoveToHelper.MoveToScene(MVStateModule.State.DeckEditor, null); }

		[Handler("MainMenu/Community")]
		private void OnCommunity(MVUIInputModule.MVUIClick msg) { MoveToHelper.MoveToScene(MVStateModule.State.Guild, null); }

		[Handler("MainMenu/Shop")]
		private void OnShop(MVUIInputModule.MVUIClick msg) { MoveToHelper.MoveToScene(MVStateModule.State.Shop, null); }

		public State GetMainMenuState()
		{
			return bottomMainMenu != null ? bottomMainMenu.LastState : State.Hide;
		}

		public void ShowMainMenu(State state, bool isFast = false)
		{
			if (bottomMainMenu != null)
			{
				bottomMainMenu.ShowMainMenu(state, isFast);
			}
		}

		/// <summary>
		/// 장면이 바뀌면 새 장면의 카메라(UI 레이어에 있는 카메라)를 캔버스들에 붙입니다.
		/// </summary>
		public void UpdateCanvasCamera()
		{
			Camera uiCamera = Camera.main;
			foreach (Camera camera in Camera.allCameras)
			{
				if (camera.gameObject.layer == LayerMask.NameToLayer("UI"))
				{
					uiCamera = camera;
				}
			}

			foreach (Canvas canvas in canvases)
			{
				canvas.worldCamera = uiCamera;
			}
		}
	}
}
