/*
 * Builds one Text line per localization key of the newly unlocked content, by cloning a child Text
 * used as a template. Lines from the previous call are destroyed first, so calling again replaces
 * the list instead of appending to it.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UserLevelUp
{
	/// <summary>
	/// 레벨업 팝업에서 이번 레벨에 열린 컨텐츠를 한 줄씩 보여 줍니다 (자식 Text 를 견본으로 복제). 열린 것이 없으면 숨깁니다.
	/// </summary>
	public class UnlockContentsController : MonoBehaviour
	{
		private Text sampleText;
		private readonly List<Text> lines = new List<Text>();

		public void InitContents(LevelUnlockContentData unlockContents)
		{
			// The template is found once, including inactive children, and then hidden so that it
			// never shows as a line itself.
			if (sampleText == null)
			{
				sampleText = GetComponentInChildren<Text>(true);
				if (sampleText != null)
					sampleText.gameObject.SetActive(false);
			}

			foreach (var line in lines)
				Destroy(line.gameObject);
			lines.Clear();

			var keys = unlockContents != null ? unlockContents.UnlockContentsLocalization : null;
			// The whole panel is hidden when the data is null or has no keys. Old lines have
			// already been cleared at this point.
			gameObject.SetActive(keys != null && keys.Count > 0);
			if (sampleText == null || keys == null)
				return;

			foreach (var key in keys)
			{
				// Each clone goes under the template's parent, so it is laid out alongside it.
				var line = Instantiate(sampleText, sampleText.transform.parent);
				line.gameObject.SetActive(true);
				line.CheckDefaultFont().text = DB.LocalizationDataRepository.TranslateText(key);
				lines.Add(line);
			}
		}
	}
}
