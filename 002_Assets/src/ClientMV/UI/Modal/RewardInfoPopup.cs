/*
 * Shows a reward's display name in a small popup near the tapped icon. Initialize resolves the
 * product, sets the text and places the popup inside the canvas. Show plays the open animation.
 * Hide is wired to the background; it plays the closing tween and then dispatches a destroy
 * message for this object.
 */
using DG.Tweening;
using EvtaRel;
using IxmeZa;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Localization;

namespace ClientMV.UI.Modal
{
	/// <summary>
	/// 보상 아이템 정보 팝업 (보상 아이콘을 눌렀을 때 그 위치에 이름을 보여준다)
	/// </summary>
	public class RewardInfoPopup : MVUIPartBehaviour
	{
		[SceneObject("./")] private PopupUIAnimation popupUIAnimation;
		[SceneObject("./Popup")] private GameObject popup;
		[SceneObject("./BackgroundHitBox")] private BackgroundTrigger bg;
		[SceneObject("./Popup/RewardName")] private Text rewardNameText;
		[SerializeField] private int margin = 30;
		[SerializeField] private int offsetY = 100;

		public void Initialize(string productType, string productName, Vector3 position)
		{
			// A name that is a MoneyType value is treated as money, whatever productType says.
			ProductType type = EnumImpl<MoneyType>.HasValue(productName) ? ProductType.Money : EnumEx.Parse<ProductType>(productType, false);
			var productData = new ProductData(type, productName, 1);

			FontManager.CheckDefaultFont(rewardNameText).text = productData.GetDisplayName();

			popup.GetComponent<RectTransform>().localPosition = GetAdjustedScreenPosition(position);

			bg.AddListener(Hide);
		}

		public void Show()
		{
			popupUIAnimation.Show();
		}

		public void Hide()
		{
			var seq = DOTween.Sequence();
			seq.Append(popupUIAnimation.Hide());
			seq.OnComplete(() =>
			{
				var dm = new ModalModule.DestroyModalInstanceMessage();
				dm.Target = gameObject;
				dm.Dispatch();
			});
			seq.Play();
		}

		private Vector3 GetAdjustedScreenPosition(Vector3 position)
		{
			var rectTransform = popup.GetComponent<RectTransform>();
			var pivot = Vector3.Scale(rectTransform.rect.size, rectTransform.pivot);

			var canvasRect = transform.root.GetComponentInChildren<Canvas>().GetComponent<RectTransform>().rect;

			var screenToCanvasratio = canvasRect.width / Screen.width;
			// Screen pixels become canvas units through the width ratio alone.
			var adjustedPosition = position * screenToCanvasratio;

			// Example: a 1080-wide canvas on a 2160-pixel screen gives a ratio of 0.5, so a tap at
			// x 2100 becomes 1050. With a 300-wide popup at pivot 0.5 (pivot.x 150) and margin 30,
			// this clamps to 900. Subtracting half the canvas width then gives 360 from the
			// centre.
			var adjustedX = Mathf.Clamp(adjustedPosition.x, margin + pivot.x, canvasRect.width - margin - pivot.x) - canvasRect.width * 0.5f;
			// offsetY lifts the popup above the tap before clamping.
			var adjustedY = Mathf.Clamp(adjustedPosition.y + offsetY, margin + pivot.y, canvasRect.height - margin - pivot.y) - canvasRect.height * 0.5f;

			return new Vector3(adjustedX, adjustedY);
		}
	}
}
