/*
 * A popup listing gem and gold holdings split into paid and free amounts. Initialize fills in the
 * labels and opens it, and either the background or the OK button closes it with a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

using Melvezo;
using IxmeZa;
using ClientMV.Sound;
using ClientMV.Localization;

namespace ClientMV.UI
{
	public class PointsinHoldingPopup : BasePopup
	{
		[SceneObject("./Background")]
		private BackgroundTrigger bgTrigger = null;
		[SceneObject("./Text_TotalGem")]
		private Text totalGemText = null;
		[SceneObject("./Text_BuyGem")]
		private Text buyGemText = null;
		[SceneObject("./Text_FreeGem")]
		private Text freeGemText = null;
		[SceneObject("./Text_TotalGold")]
		private Text totalGoldText = null;
		[SceneObject("./Text_BuyGold")]
		private Text buyGoldText = null;
		[SceneObject("./Text_FreeGold")]
		private Text freeGoldText = null;
		[SceneObject("./Button_OK")]
		private Button confirmButton = null;

		protected override void Awake()
		{
			base.Awake();

			// The listeners are added once in Awake, so reopening the popup through Initialize
			// adds no more handlers.
			bgTrigger.AddListener(() => {
				Close();
				SoundModule.PlayUISound(UISound.Click, bgTrigger);
			});

			confirmButton.onClick.AddListener(() => {
				Close();
				SoundModule.PlayUISound(UISound.Click, confirmButton);
			});
		}

		public void Initialize(int cashGem, int freeGem, int cashGold, int freeGold)
		{
			// Each total is the sum of its two parts; for example, 100 paid and 25 free gems show
			// 125, 100 and 25.
			FontManager.CheckDefaultFont(totalGemText).text = (cashGem + freeGem).ToString();
			FontManager.CheckDefaultFont(buyGemText).text = cashGem.ToString();
			FontManager.CheckDefaultFont(freeGemText).text = freeGem.ToString();
			FontManager.CheckDefaultFont(totalGoldText).text = (cashGold + freeGold).ToString();
			FontManager.CheckDefaultFont(buyGoldText).text = cashGold.ToString();
			FontManager.CheckDefaultFont(freeGoldText).text = freeGold.ToString();
			Open();
		}
	}
}
