/*
 * A bottom-menu button. On Awake it sets its label from a translation key and hooks its click.
 * SetState maps the menu's button states onto StatusSelector entries and interactability, and
 * ToggleIndicator switches the new-mark status. A click reports a UI click at "MainMenu/<type>"
 * and asks the reddot system to check this button's indicator.
 */
using System;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.ReddotIndicator;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.MainMenu
{
	public class GNBButtonView : MVUIPartBehaviour
	{
		[SceneObject("./")]
		private StatusSelector statusSelector;

		[SceneObject("./")]
		private Button button;

		[SceneObject("./Button/Text")]
		private Text text;

		[SerializeField] private ButtonType type;

		public ButtonType Type
		{
			get
			{
				return this.type;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			this.InitButton();
		}

		public void SetState(BottomMainMenu.ButtonState state)
		{
			switch (state)
			{
				case BottomMainMenu.ButtonState.Normal:
					this.button.interactable = true;
					// Normal sets both "Normal" and "SelectedOff", clearing any selection look.
					// Select leaves interactability unchanged.
					this.statusSelector.Set("Normal");
					this.statusSelector.Set("SelectedOff");
					break;
				case BottomMainMenu.ButtonState.Select:
					this.statusSelector.Set("Selected");
					break;
				case BottomMainMenu.ButtonState.Back:
					this.button.interactable = true;
					this.statusSelector.Set("Back");
					break;
				case BottomMainMenu.ButtonState.Disable:
					this.button.interactable = false;
					this.statusSelector.Set("SelectedOff");
					break;
			}
		}

		public void ToggleIndicator(bool value)
		{
			this.statusSelector.Set(value ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF);
		}

		private void InitButton()
		{
			// The label is first translated from the GameObject's name and upper-cased. The listed
			// types then replace it with a fixed key.
			this.text.SetTextTranslator(this.name);
			this.text.CheckDefaultFont().text = this.text.text.ToUpper();

			this.button.onClick.AddListener(this.OnClick);

			switch (this.type)
			{
				case ButtonType.Mission:
					this.text.SetTextTranslator("Text/MainMenu/Button/Name/Home");
					this.text.CheckDefaultFont().text = this.text.text.ToUpper();
					break;
				case ButtonType.Battle:
					this.text.SetTextTranslator("Text/MainMenu/Button/Name/Battle");
					this.text.CheckDefaultFont().text = this.text.text.ToUpper();
					break;
				case ButtonType.DeckEditor:
					this.text.SetTextTranslator("Text/MainMenu/Button/Name/DeckEditor");
					this.text.CheckDefaultFont().text = this.text.text.ToUpper();
					break;
				case ButtonType.Community:
					this.text.SetTextTranslator("Text/MainMenu/Button/Name/Guild");
					this.text.CheckDefaultFont().text = this.text.text.ToUpper();
					break;
				case ButtonType.Shop:
					// The Shop label keeps its translated casing, while the other listed types are
					// upper-cased again. Any other type keeps the name-based label.
					this.text.SetTextTranslator("Text/MainMenu/Button/Name/Shop");
					break;
			}
		}

		private void OnClick()
		{
			// For example, the Battle type gives "MainMenu/Battle".
			var location = string.Format("MainMenu/{0}", this.type.ToString());

			new MVUIInputModule.MVUIClick().Dispatch(location);

			var indicatorType = ZenviRen.Data.IndicatorDataExtMethod.ConvertBottomButtonTypeToIndicatorData(this.type);
			new ReddotMessage.CheckBottomMenuIndicatorMessage()
			{
				Type = indicatorType,
			}.Dispatch();
		}
	}
}
