/*
 * An inspector helper dispatches a mail reward popup call built from serialized reward entries.
 * When WithRandomBox is on, Send first replaces each Card-type entry with a card reward that has a
 * fixed random name. That reward copies the count, product name and type. The list is then sent
 * with RewardKey.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
namespace ClientMV.UI.Modal.Test
{
	[Serializable]
	public class MockOpenMailRewardCall
	{
		[LabelText("랜덤박스 연출 붙이기")]
		public bool WithRandomBox = false;

		public string RewardKey;
		public List<MailRewardData> RewardData;

		[Button("메시지 디스패치")]
		public void Send()
		{
			RedefineMailRewardData();
			OpenPopupMessage().Dispatch();
		}

		void RedefineMailRewardData() 
		{
			List<MailRewardData> redefineMailRewardData = new List<MailRewardData>();
			for(int i = 0; i < RewardData.Count; i++) 
			{
				MailRewardData mailRewardData = RewardData[i];
				if(mailRewardData.ProductType.Equals("Card") && WithRandomBox) 
				{
					ReplaceAsMailCardRewardData(ref mailRewardData);
				}
				redefineMailRewardData.Add(mailRewardData);
			}
			// The field itself is replaced, so a later Send rebuilds the entries that were already
			// converted.
			RewardData = redefineMailRewardData;
		}

		void ReplaceAsMailCardRewardData(ref MailRewardData data) 
		{
			data = new MailCardRewardData() {
				Count = data.Count,
				RandomName = "G1_Single",
				ProductName = data.ProductName,
				ProductType = data.ProductType
			};
		}

		ModalModule.OpenMailRewardCall OpenPopupMessage() 
		{
			return new ModalModule.OpenMailRewardCall { 
				RewardDataList = RewardData,
				RewardKey = RewardKey
			};
		}
	}
}
