/*
 * Tutorial step that shows a translated message with a background and holds the tutorial until the
 * player clicks. Input is blocked right away. The message and the click wait are both queued with
 * the step's Delay. The text comes from the Localizable key, not from Msg.
 */
using System.Collections.Generic;
using static ClientMV.Data.DB;
using Melvezo;
using Newtonsoft.Json;

namespace ClientMV
{
	public class Message : TutorialActivityBase, ILocalizable
	{
		[JsonProperty]
		public string Msg;

		[JsonProperty]
		public float PositionY;

		[JsonProperty]
		public LocalizableText Localizable = new LocalizableText(
			TutorialConstants.TUTORIAL_PREFIX,
			TutorialConstants.DEFAULT_LANGUAGE);

		public Message()
		{
			Type = TutorialElementType.Message;
		}

		public override void Parse()
		{
			string message = LocalizationDataRepository.TranslateText(Localizable.LocalizeKey);

			// 메세지 끝날 때 까지 인풋블락
			new TutorialModule.InputBlockCall { IsBlock = true }.Dispatch();

			new TutorialModule.MessageCall
			{
				Text = message,
				PositionY = PositionY,
				ShowBackground = true,
			}.DelayedDispatch(Delay);

			// 유저가 클릭할 때 까지 대기
			new TutorialModule.WaitClickCall
			{
				IsWaitInputBlock = true,
			}.DelayedDispatch(Delay);
		}

		/// <summary>
		/// Returns a fresh list containing only Localizable each time it is called.
		/// </summary>
		public List<LocalizableText> GetLocalizableTexts()
		{
			var localizableTexts = new List<LocalizableText>();
			localizableTexts.Add(Localizable);
			return localizableTexts;
		}
	}
}
