/*
 * Fills one guild supporter row from a data object: SupportedUserData carries the user name and
 * supported card count, and SupportedUserInfo shows them on its labels, or hides its whole game
 * object when given null.
 */
namespace ClientMV.UI.Guild {
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.UI.MainMenu;
using ClientMV.Presentation;
using EvtaRel;
using DG.Tweening;
using ClientMV.CommonTools;
using ClientMV.Localization;
using ClientMV.UI.Shop;

	public class SupportedUserData
	{
		public string IconName;
		public string UserName;
		public int SupportedCardCount;
	}
	
	public class SupportedUserInfo : MVUIPartBehaviour
	{
		[SceneObject("./CharacterName")]
		Text userName;

		[SceneObject("./Text_SupportCard")]
		Text supportedCardCountText;

		/// <summary>
		/// A null argument only hides the row and leaves the labels as they were, so a hidden row
		/// still holds the previous user's values.
		/// </summary>
		public void SetData(SupportedUserData data)
		{
			if (data != null)
			{
				gameObject.SetActive(true);
				FontManager.CheckDefaultFont(userName).text = data.UserName;
                TextTranslatorEx.SetTextTranslator(supportedCardCountText, "Text/Count/Card", data.SupportedCardCount);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
}
