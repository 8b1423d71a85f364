/*
 * Holds references to the random box screen's child objects, each field tagged with its child
 * path, plus the starting camera and canvas positions. Awake registers the component with
 * GameSystem and hides the side buttons, card counter, upgrade gauge and button, price texts,
 * currency group and experience indicator. It also records the camera and canvas local positions
 * and sets up the share button's image capture. SetCardCountText updates the counter, and
 * OnDestroy undoes the registration made in Awake.
 */
using System;
using ClientMV.Localization;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ShareButtonHelper = ZenviRen.UI.ShareButtonHelper;

namespace ClientMV.UI.Shop
{
	/// <summary>
	/// 랜덤박스에 사용되는 UIController.
	/// RandomBoxComponent.prefab에 붙여진 Script.
	/// </summary>
	public class RandomBoxComponent : MonoBehaviour
	{
		// 랜덤박스 오픈 연출이 표시되는 영역
		[NonSerialized, SceneObject("./Contents")] public readonly Transform Contents = null;
		// 좌우 버튼
		[NonSerialized, SceneObject("./LeftButton")] public readonly Button LeftButton = null;
		[NonSerialized, SceneObject("./RightButton")] public readonly Button RightButton = null;
		// 모두오픈 버튼
		[NonSerialized, SceneObject("./OpenAllButton")] public readonly Button OpenAllButton = null;
		// 화면 터치 버튼
		[NonSerialized, SceneObject("./ScreenButton")] public readonly RaycastTarget ScreenButtonRaycastTarget = null;

		/// <summary>
		/// Awake reads the local positions of this canvas and camera into InitialCanvasPos and
		/// InitialCameraPos.
		/// </summary>
		[NonSerialized, SceneObject("./Canvas")] public readonly Canvas MainCanvas = null;
		[NonSerialized, SceneObject("./RandomBoxCamera")] public readonly Camera MainCamera = null;
		[NonSerialized, SceneObject("./Overlay/Image")] public readonly Image OverlayImage = null;
		[NonSerialized, SceneObject("./InterCanvas/Black")] public readonly Image InterBlack = null;
		[NonSerialized, SceneObject("./Canvas/Background")] public readonly GameObject Background = null;

		// UI 캔버스
		[NonSerialized, SceneObject("./UICanvas")] public readonly Canvas UiCanvas = null;
		// 종료버튼
		[NonSerialized, SceneObject("./UICanvas/ExitButton")] public readonly Button ExitButton = null;
		// 카드레벨업이 표시되는 말풍선
		[NonSerialized, SceneObject("./UICanvas/SpeechBubbleHolder")] public readonly GameObject SpeechBubbleHolder = null;
		// 현재개봉/전체개봉 카드수
		[NonSerialized, SceneObject("./UICanvas/CardCountText")] public readonly Text CardCountText = null;
		// 공유버튼
		[NonSerialized, SceneObject("./UICanvas/ShareButton")] public readonly GameObject ShareButton = null;

		/// <summary>
		/// Awake passes NonCaptureGroup with the share button as the first array and CaptureGroup
		/// as the second array to CaptureFileForSharing.
		/// </summary>
		[NonSerialized, SceneObject("./UICanvas/CaptureGroup")] public readonly GameObject CaptureGroup = null;
		[NonSerialized, SceneObject("./UICanvas/NonCaptureGroup")] public readonly GameObject NonCaptureGroup = null;

		// 레벨업 게이지
		[NonSerialized, SceneObject("./UICanvas/UpgradeGauge")] public readonly MVProgressBar UpgradeGauge = null;
		// 레벨업 게이지가 붙어있는 수치 상태에 따른 이펙트
		[NonSerialized, SceneObject("./UICanvas/UpgradeGauge")] public readonly StatusSelector UpgradeStatus = null;
		[NonSerialized, SceneObject("./UICanvas/UpgradeGauge/Text")] public readonly Text UpgradeGaugeText = null;
		// 레벨업 버튼
		[NonSerialized, SceneObject("./UICanvas/UpgradeButton")] public readonly Button UpgradeButton = null;
		// 레벨업 시 소모할 골드, 파티클 수치
		[NonSerialized, SceneObject("./UICanvas/PriceGroup/Text_Gold")]
		public readonly Text GoldPriceText = null;
		[NonSerialized, SceneObject("./UICanvas/PriceGroup/Text_Particle")]
		public readonly Text ParticlePriceText;
		[NonSerialized, SceneObject("./UICanvas/PriceGroup/Icon_Particle")]
		public readonly StateSelector.StateSelector_V3 ParticlePriceIconSelector;

		// 보유 재화 표시
		[NonSerialized, SceneObject("./UICanvas/Bg_Money")] public readonly GameObject MoneyProfileGroup = null;
		[NonSerialized, SceneObject("./UICanvas/Bg_Money/ParticleIcon")] public readonly StateSelector.StateSelector_V3 ParticleIconSelector = null;
		[NonSerialized, SceneObject("./UICanvas/Bg_Money/ParticleCountText")] public readonly Text ParticleCountText = null;
		[NonSerialized, SceneObject("./UICanvas/Bg_Money/GoldCountText")] public readonly Text GoldCountText = null;
		[NonSerialized, SceneObject("./UICanvas/SimpleUserExpIndicator")] public CardLevelUpScene.ExpIndicator ExpIndicator = null;

		/// <summary>
		/// Awake fills InitialCanvasPos and InitialCameraPos with the values present when it runs.
		/// </summary>
		public Vector3 InitialCanvasPos;
		public Vector3 InitialCanvasScale;
		public Vector3 InitialCameraPos;

		private void Awake()
		{
			// Registration here is matched by UnregisterObject in OnDestroy, so GameSystem holds
			// this component only while it exists.
			GameSystem.RegisterObject(this);
			// 처음에는 안보임.
			LeftButton.SetActive(false);
			RightButton.SetActive(false);
			CardCountText.SetActive(false);

			// Both values are local positions, so they are relative to each object's parent rather
			// than world space.
			InitialCameraPos = MainCamera.transform.localPosition;
			InitialCanvasPos = MainCanvas.transform.localPosition;

			// GetOrAddComponent reuses a helper already on the share button, so the button never
			// gets a second one.
			var shareButtonHelper = ShareButton.GetOrAddComponent<ShareButtonHelper>();
			// The lambda only stores the capture call, which runs when the helper requests the
			// sharing image. It captures the helper and the group references, and passes the
			// helper's callback cb straight through.
			shareButtonHelper.ImageFileForSharing = cb => { shareButtonHelper.CaptureFileForSharing(new GameObject[] { NonCaptureGroup, ShareButton.gameObject }, new GameObject[] { CaptureGroup }, cb); };

			// 레벨업 게이지 비주얼 숨기기.
			UpgradeStatus.gameObject.SetActive(false);
			// 강화버튼 숨기기.
			UpgradeButton.gameObject.SetActive(false);
			// 재화 소모량 텍스트 숨기기.
			GoldPriceText.gameObject.SetActive(false);
			ParticlePriceText.gameObject.SetActive(false);
			ParticlePriceIconSelector.gameObject.SetActive(false);
			// 내 재화 텍스트 숨기기.
			MoneyProfileGroup.SetActive(false);
			// 유저 경험치 표시 숨기기.
			ExpIndicator.SetActive(false);
		}

		/// <summary>
		/// Writes the counter as current/total with no range check, so SetCardCountText(3, 10)
		/// shows "3/10" and a current above total is shown unchanged.
		/// </summary>
		public void SetCardCountText(int current, int total)
		{
			// CheckDefaultFont returns the Text itself, since the assignment is made on its
			// result.
			CardCountText.CheckDefaultFont().text = $"{current}/{total}";
		}

		/// <summary>
		/// Unity calls this when the object is destroyed, ending the registration that Awake
		/// started.
		/// </summary>
		private void OnDestroy()
		{
			GameSystem.UnregisterObject(this);
		}
	}
}
