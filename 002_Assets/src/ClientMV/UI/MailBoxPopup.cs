/*
 * Shows the mail list in a scroll view and keeps its empty-state label, count text and claim-all
 * button in step with the data. Initialize asks the MailModule to sync, and its callback opens the
 * popup and pulls the current list through a GetMailDataList query. Later UpdateMailDataList
 * messages feed the same SetData path. Opening and closing each dispatch a placement message, with
 * "EnterInventory" on open and "ExitInventory" once the close tween completes.
 */
using System.Collections.Generic;
using ClientMV.Localization;
using ClientMV.Sound;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
	public class MailBoxPopup : BasePopup
	{
		[SceneObject("./Background")]
		private BackgroundTrigger bgTrigger;
		[SceneObject("./ScrollRect")]
		private MVScrollRect scrollRect;
		[SceneObject("./MailNumber")]
		private Text         countText;
		[SceneObject("./Text_NoMail")]
		private GameObject   noMail;
		[SceneObject("./GetAllButton")]
		private Button       getAllButton;
		[SceneObject("./CloseButton")]
		private Button       closeButton;

		/// <summary>
		/// Resolved on the first Initialize call and reused on every later call.
		/// </summary>
		private MailModule mailModule;

		protected override void Awake()
		{
			base.Awake();

			// The background and the close button both close the popup and play the cancel sound.
			bgTrigger.AddListener(Close);
			bgTrigger.AddListener(() =>
			{
				SoundModule.PlayUISound(UISound.Cancel, bgTrigger.gameObject);
			});
			closeButton.onClick.AddListener(Close);
			closeButton.onClick.AddListener(() =>
			{
				SoundModule.PlayUISound(UISound.Cancel, closeButton.gameObject);
			});

			// The claim-all button is hidden here, though SetData still updates whether it can be
			// clicked.
			getAllButton.SetActive(false);

			var closeButtonRect = closeButton.gameObject.GetComponent<RectTransform>();
			closeButtonRect.SetLocalPositionX(0);

			// The popup stays inactive until OpenPopup calls Open.
			gameObject.SetActive(false);
		}

		/// <summary>
		/// MailBoxUIController dispatches this after mail is removed, so the list refreshes without
		/// reopening the popup.
		/// </summary>
		[Handler]
		private void UpdateMailDataList(MailBoxUIMessage.UpdateMailDataList msg)
		{
			SetData(msg.MailDataList);
		}

		public void Initialize()
		{
			if (mailModule == null)
			{
				mailModule = GameSystem.FindModule<MailModule>();
			}

			// The popup opens and queries the list only when Sync invokes this callback.
			mailModule.Sync(() =>
			{
				OpenPopup();
			});
		}

		private void SetData(List<MailUIData> mailDataList)
		{
			var itemDataList = new List<IScrollItemData>();

			foreach (var data in mailDataList)
			{
				itemDataList.Add(new MailBoxScrollData() {MailUIData = data});
			}

			// Both branches pass a list to the scroll rect, so an empty mailbox also replaces any
			// rows shown earlier.
			if (itemDataList.Count > 0)
			{
				scrollRect.SetData(itemDataList);
				noMail.SetActive(false);
				getAllButton.interactable = true;
			}
			else
			{
				scrollRect.SetData(new List<IScrollItemData>());
				noMail.SetActive(true);
				getAllButton.interactable = false;
			}

			// Claim-all is disabled when no mail is a non-random-box mail. For example, three
			// random-box mails give false, and an empty list also gives false.
			if (mailDataList.Exists(x => !(x.IsRandomBox)) == false)
			{
				getAllButton.interactable = false;
			}

			// The count includes random-box mails.
			countText.SetTextTranslator("Text/Count", new object[] {mailDataList.Count});
		}

		public override Tween GetCloseSequence()
		{
			// Unity's null comparison makes this true for a destroyed object, and the method then
			// returns no tween.
			if (gameObject == null)
			{
				return null;
			}

			Tween tween = base.GetCloseSequence();

            // The exit placement is dispatched only after the close animation finishes.
            tween.OnComplete(() =>
			{
				var quitAdvertiseCall = new Melvezo.ToyModule.CreateTapjoyPlacement() {placementID = "ExitInventory"};
				quitAdvertiseCall.Dispatch(null);
			});

			return tween;
		}

		private void OpenPopup()
		{
			Open();

			var getMailTableRowListCall = new MailBoxUIMessage.GetMailDataList();

			// The list is filled only when the query reports that it was handled. Otherwise the
			// scroll keeps its earlier contents.
			if (getMailTableRowListCall.Query() == true)
			{
				SetData(getMailTableRowListCall.MailDataList);
			}

			var tapJoyAdvertiseCall = new Melvezo.ToyModule.CreateTapjoyPlacement() {placementID = "EnterInventory"};
			tapJoyAdvertiseCall.Dispatch(null);
		}
	}

	/// <summary>
	/// Wraps one MailUIData so it can go into the scroll rect's IScrollItemData list.
	/// </summary>
	public class MailBoxScrollData : IScrollItemData
	{
		public MailUIData MailUIData;
	}
}
