/*
 * List entry for a guild notice whose height is its whole rect; it shows the notice text, sets the
 * Default status for the Notice type and logs a warning for any other type.
 */
using ClientMV.Localization;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Guild
{
	public class GuildChatScrollItem_Notice: ScrollItem, IHeight
	{
		[SceneObject("./Text")]
		private Text text;

		private StatusSelector statusSelector;

		protected override void Awake()
		{
			base.Awake();

			// Looked up in Awake, so the StatusSelector must sit on the same object.
			statusSelector = GetComponent<StatusSelector>();
		}

		public float Height
		{
			get
			{
				return (transform as RectTransform).rect.height;
			}
		}

        public override void SetData(IScrollItemData data)
        {
			ChatData_Notice notice = data as ChatData_Notice;

			text.CheckDefaultFont().text = notice.ChatText;

			switch (notice.ChatType)
			{
				case ChatType.Notice:
					statusSelector.Set("Default");

					break;

				default:
					Debug.LogWarning("적절한 ChatType이 아닙니다.");
					break;
			}
		}
	}
}
