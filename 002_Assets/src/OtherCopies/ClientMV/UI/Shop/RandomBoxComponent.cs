/*
 * Sets up the random box screen when the object wakes. It registers with GameSystem and hides the
 * navigation buttons, the card counter, the upgrade, price and money widgets and the experience
 * indicator. It records where the camera and canvas start, and wires the share button to a capture
 * routine. OnDestroy unregisters the object again.
 */
using System;
using ClientMV.UI.Tooltip;
using Melvezo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ClientMV.Localization;

namespace ClientMV.UI.Shop
{
	public partial class RandomBoxComponent : MonoBehaviour
	{
		private void Awake()
		{
			GameSystem.RegisterObject( this );
			LeftButton.SetActive( false );
			RightButton.SetActive( false );
			CardCountText.SetActive( false );
			// Stored before any presentation moves the camera or canvas, so they hold the starting
			// layout.
			InitialCameraPos = MainCamera.transform.localPosition;
			InitialCanvasPos = MainCanvas.transform.localPosition;
			ShareButtonHelper helper = ShareButton.GetOrAddComponent<ShareButtonHelper>();
			// The share helper calls this with a completion callback, which is passed through
			// unchanged. NonCaptureGroup and the share button go in the first array and
			// CaptureGroup in the second.
			helper.ImageFileForSharing = ( Action<Action<string>> )( ( Action<string> onComplete ) =>
			{
				helper.CaptureFileForSharing( new GameObject[]
				{
					NonCaptureGroup,
					ShareButton.gameObject
				}, new GameObject[]
				{
					CaptureGroup
				}, onComplete );
			} );
			this.UpgradeStatus.gameObject.SetActive( false );
			this.UpgradeButton.gameObject.SetActive( false );
			this.GoldPriceText.gameObject.SetActive( false );
			this.ParticlePriceText.gameObject.SetActive( false );
			this.ParticlePriceIconSelector.gameObject.SetActive( false );
			this.MoneyProfileGroup.SetActive( false );
            ExpIndicator.SetActive( false );
        }

        public void SetCardCountText(int current, int total)
        {
            // Writes the counter as "current/total", for example current 2 and total 5 gives
            // "2/5".
            CardCountText.CheckDefaultFont().text = $"{current}/{total}";
        }

        private void OnDestroy()
		{
			GameSystem.UnregisterObject( this );
		}
	}
}
