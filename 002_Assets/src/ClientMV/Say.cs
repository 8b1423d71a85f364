/*
 * Tutorial step that shows a translated speech line for a Target, with an optional CardName and
 * shifted by AdditionalOffset. Parse translates the Localizable key and replaces any result the
 * check reports as null or empty with string.Empty. It then queues a SayCall with the step's
 * Delay, so the call never carries a missing text.
 */
using System;
using System.Collections.Generic;
using static ClientMV.Data.DB;
using Melvezo;
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV
{
	public class Say : TutorialActivityBase, ILocalizable
	{
		[JsonIgnore]
		public GameObject TargetObject;

		[JsonProperty]
		public string Target;

		[JsonProperty]
		public string CardName;

		[JsonProperty]
		public PointF AdditionalOffset;

		[JsonProperty]
		public string Msg;

		[JsonProperty]
		public LocalizableText Localizable = new LocalizableText(
			TutorialConstants.TUTORIAL_PREFIX,
			TutorialConstants.DEFAULT_LANGUAGE);

		public Say()
		{
			Type = TutorialElementType.Say;
		}

		public override void Parse()
		{
			string message = LocalizationDataRepository.TranslateText(Localizable.LocalizeKey);
			// bind field은 로컬라이즈에 없으면 빈 문자열을 반환함.
			if(message.IsNullOrEmpty())
				message = string.Empty;

			new TutorialModule.SayCall
			{
				Target = Target,
				CardName = CardName,
				Text = message,
				AdditionalOffset = AdditionalOffset
			}.DelayedDispatch(Delay);
		}

		/// <summary>
		/// Each call builds a new list holding just Localizable.
		/// </summary>
		public List<LocalizableText> GetLocalizableTexts()
		{
			var localizableTexts = new List<LocalizableText>();
			localizableTexts.Add(Localizable);
			return localizableTexts;
		}
	}
}
