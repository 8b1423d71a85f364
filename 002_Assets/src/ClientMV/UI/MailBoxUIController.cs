/*
 * Answers the mailbox UI's messages using data from MailModule. It rebuilds a cached list of mails
 * still in the box and removes the rest from the module. Single and claim-all requests deliver
 * through MailModule. On success they open a reward modal built from each mail's parcelOutput,
 * then remove the mails, rebuild the list, broadcast UpdateMailDataList and clear the mail reddot.
 * The rewards are gathered before the ids go to Remove.
 */
using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.UI.Modal;
using Melvezo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClientMV.UI
{
	public class MailBoxUIController : Module
	{
		/// <summary>
		/// One list instance is cleared and refilled, and that same reference is handed out in
		/// query and update messages, so holders see later refills.
		/// </summary>
		List<MailUIData> mailDataList = new List<MailUIData>();

		private MailModule mailModule;

		public override void OnRegistered()
		{
			// Resolved at registration, and every handler depends on it.
			mailModule = GameSystem.FindModule<MailModule>();
		}

		[Handler]
		private bool OnQuery(MailBoxUIMessage.GetMailDataList msg)
		{
			// The list is rebuilt before replying, so the popup receives fresh data and out-of-box
			// mails are pruned.
			UpdateMailList();
			msg.MailDataList = mailDataList;

			return true;	
		}

		[Handler]
		private void OnHandle(MailBoxUIMessage.RequestMailReward msg)
		{
			// The single id is wrapped in a list to match the list-based AfterDeliver and Remove
			// calls.
			var mailId = new List<long>(){msg.MailUIData.ID};

			Action onSuccessCall = () =>
			{
				var openMailRewardCall = new ModalModule.OpenMailRewardCall();
				openMailRewardCall.RewardDataList = AfterDeliver(mailId);
				openMailRewardCall.Dispatch();

				mailModule.Remove(mailId, () =>
				{
					UpdateMailList();

					var updateMailDataListCall = new MailBoxUIMessage.UpdateMailDataList();
					updateMailDataListCall.MailDataList = mailDataList;
					updateMailDataListCall.Dispatch();

					// The reddot is cleared only once the mailbox is empty.
					if (mailDataList.Any() == false)
					{
						// 우편함의 모든 우편을 받았을 시, 붉은 점 없애기
						var updateReddotMessage       = new ReddotMessage.UpdateIndicatorMessage();
						updateReddotMessage.Type        = IndicatorData.Mail;
						updateReddotMessage.IsIndicate  = false;

						updateReddotMessage.Dispatch();
					}
				});
			};
	
			mailModule.Deliver(msg.MailUIData, onSuccessCall);
		}

		[Handler]
		private void OnHandle(MailBoxUIMessage.RequestMailRewardAll msg)
		{
			// Random-box mails are excluded from both delivery and the removal that follows. The
			// cached list from the last rebuild is used rather than a fresh read.
			var mailDataListWithoutRandomBox = mailDataList.Where(x => (x.IsRandomBox == false)).ToList();
			var mailIds = mailDataListWithoutRandomBox.Select(x => x.ID).ToList();			

			Action onSuccessCall = () =>
			{
				var openMailRewardCall = new ModalModule.OpenMailRewardCall();
				openMailRewardCall.RewardDataList = AfterDeliver(mailIds);
				openMailRewardCall.Dispatch();

				mailModule.Remove(mailIds, () =>
				{
					UpdateMailList();

					var updateMailDataListCall = new MailBoxUIMessage.UpdateMailDataList();
					updateMailDataListCall.MailDataList = mailDataList;
					updateMailDataListCall.Dispatch();
					
					// 전부 다 가져간 후에, 이벤트를 한번만 호출시켜줌.
					var updateReddotMessage       = new ReddotMessage.UpdateIndicatorMessage();
					updateReddotMessage.Type        = IndicatorData.Mail;
					updateReddotMessage.IsIndicate  = false;

					updateReddotMessage.Dispatch();
				});
			};

			mailModule.DeliverMany(mailDataListWithoutRandomBox, onSuccessCall);
		}

		private void UpdateMailList()
		{
			// Clearing first means each call rebuilds the whole list.
			mailDataList.Clear();

			var mailList = mailModule.GetMails();
			var expiredMailIdList = new List<long>();

			foreach (MailRow mailData in mailList)
			{
				var parcelInputs = new List<string[]>();

				// A mail with no parcelInput gets an empty input list rather than null.
				if (mailData.parcelInput != null)
				{
					parcelInputs.AddRange(mailData.parcelInput.Data);
				}

				var mailUIData = new MailUIData(mailData, parcelInputs);

				// Mails that are not in the box are collected and removed in a single Remove call
				// after the loop.
				if (mailUIData.IsInMailBox)
				{
					mailDataList.Add(mailUIData);
				}
				else
				{
					expiredMailIdList.Add(mailData.RowId);
				}
			}

			mailModule.Remove(expiredMailIdList);
		}

		/// <summary>
		/// Concatenates the parsed rewards of each id in order, skipping mails without
		/// parcelOutput. For example, for ids [5, 7] where only 7 has output, only 7's rewards are
		/// returned.
		/// </summary>
		private List<MailRewardData> AfterDeliver(List<long> mailIds)
		{
			var rewardDataList = new List<MailRewardData>();

			foreach (var id in mailIds)
			{
				var mailData = mailModule.GetMail(id);

				if (mailData.parcelOutput != null)
				{
					rewardDataList.AddRange(MailParser.Parse(mailData.parcelOutput.Data));
				}
			}

			return rewardDataList;
		}
	}

	/// <summary>
	/// Groups the message types: the list query, the list-update broadcast, and the single and
	/// claim-all reward requests.
	/// </summary>
	public class MailBoxUIMessage
	{
		public class GetMailDataList : QueryBase
		{
			public List<MailUIData> MailDataList;
		}

		public class UpdateMailDataList : MessageBase
		{
			public List<MailUIData> MailDataList;
		}

		public class RequestMailReward : MessageBase
		{
			public MailUIData MailUIData;
		}

		public class RequestMailRewardAll : MessageBase
		{
		}
	}
}
