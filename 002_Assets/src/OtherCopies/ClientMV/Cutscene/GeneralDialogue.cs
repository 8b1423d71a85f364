/*
 * Dialogue variant that loads the battlefield character-box templates, removes the dimmed
 * background and adds a spotlight. Box templates are picked by slot index, where slots 0 and 1
 * switch between duo and trio layouts depending on whether a later box exists. Speech bubbles are
 * anchored to an existing character box.
 */
using ClientMV.Localization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Cutscene
{
    public class GeneralDialogue : DialogueBase
	{
        public void Initialize()
		{
			base.Initialize();

            templates = LoadTemplates("CharacterBox Battlefield");
			Destroy(dimmedBackgroundImage);

			InitializeSpotlight();
		}

		private void InitializeSpotlight()
		{
			Spotlight origin = IxmeZa.BundleResources.Load<Spotlight>("Prefabs/Cutscene/Spotlight");
			spotlight = Instantiate(origin, transform);
			spotlight.Initialize();
		}

        public override CharacterBoxTemplateData GetBoxTemplate(int index)
		{
			switch (index)
			{
				case 0:
					// Slot 0 takes the trio layout when a box exists at index 2, so three boxes on
					// screen give Battlefield1Trio and two give Battlefield1Duo.
					return (GetBox(2) != null) ?
						templates[CharacterBoxType.Battlefield1Trio] :
						templates[CharacterBoxType.Battlefield1Duo];

				case 1:
					return (GetBox(3) != null) ?
						templates[CharacterBoxType.Battlefield2Trio] :
						templates[CharacterBoxType.Battlefield2Duo];

				case 2:
					return templates[CharacterBoxType.Battlefield3];

				case 3:
					return templates[CharacterBoxType.Battlefield4];

				// An index outside 0 to 3 logs an error and returns null to the caller.
				default:
					Debug.LogError("잘못된 인덱스 접근입니다.");
					return null;
			}
		}

		public override void OpenSpeechBubble(string key, string text)
		{
			if (IsBoxExist(key))
			{
				CharacterBox openedBox = GetBox(key);
				// The bubble is placed at the box's local position plus the box's own offset, and
				// the face pivot is passed along with it.
				OpenSpeechBubble(
					key,
					openedBox.transform.localPosition + openedBox.GetSpeechBubbleOffset(),
					text,
					openedBox.FacePivot.gameObject);
			}
			else
			{
				Debug.LogError("알 수 없는 key: " + key);
			}
		}
	}
}
