/*
 * Pool of chat list entries kept per chat type. Dequeue returns a pooled entry of that type or
 * instantiates a new one from the matching template under Copy. Enqueue deactivates an entry,
 * moves it under this object and sets its Index to -1 before storing it. The Sample objects are
 * separate templates that only GetScrollItemSample returns; Dequeue never hands them out.
 */
using System;
using System.Collections.Generic;
using Melvezo;
using UnityEngine;

namespace ClientMV.UI.Guild
{
	public class GuildChatScrollItemPool : MVUIPartBehaviour
	{
		public void Enqueue(ChatType chatType, ScrollItem scrollItem)
		{
			// Queues are created lazily, so any chat type can be enqueued without setup.
			if (!this.poolDic.ContainsKey(chatType))
			{
				this.poolDic.Add(chatType, new Queue<ScrollItem>());
			}

			scrollItem.SetActive(false);
			scrollItem.transform.SetParent(this.transform);

            scrollItem.Index = -1;

			this.poolDic[chatType].Enqueue(scrollItem);
		}

		public ScrollItem Dequeue(ChatType chatType)
		{
			if (!this.poolDic.ContainsKey(chatType))
			{
				this.poolDic.Add(chatType, new Queue<ScrollItem>());
			}

			// An empty queue falls through to a new instance, so Dequeue returns null only for a
			// type with no case in CreateChatScrollItem.
			if (this.poolDic[chatType].Count > 0)
			{
				return this.poolDic[chatType].Dequeue();
			}
			else
			{
				return CreateChatScrollItem(chatType);
			}
		}

		public ScrollItem GetScrollItemSample(ChatType type)
		{

			ScrollItem item = null;
			// Types without a case return null.
			switch(type)
			{
				case ChatType.Chat:
					item = this.chatItemSample;
					break;

				case ChatType.Chat_Me:
					item = this.chatItemSample_Me;
					break;

				case ChatType.Notice:
					item = this.chatItemSample_Notice;
					break;

				case ChatType.Request_Card:
					item = this.chatItemSample_RequestCard;
					break;
			}

			return item;

		}

		private ScrollItem CreateChatScrollItem(ChatType chatType)
		{
			ScrollItem scrollItem = null;

			switch (chatType)
			{
				case ChatType.Chat:
					scrollItem = GameObject.Instantiate<ScrollItem>(chatItemCopy).GetComponent<ScrollItem>();
					break;

				case ChatType.Chat_Me:
					scrollItem = GameObject.Instantiate<ScrollItem>(chatItemCopy_Me).GetComponent<ScrollItem>();
					break;

				case ChatType.Notice:
					scrollItem = GameObject.Instantiate<ScrollItem>(chatItemCopy_Notice).GetComponent<ScrollItem>();
					break;

				case ChatType.Request_Card:
					scrollItem = GameObject.Instantiate<ScrollItem>(chatItemCopy_RequestCard).GetComponent<ScrollItem>();
					break;
			}

			return scrollItem;
		}

		[SceneObject("./Sample/ChatScrollItem")]
		private ScrollItem chatItemSample = null;

		[SceneObject("./Sample/ChatScrollItem_Me")]
		private ScrollItem chatItemSample_Me = null;

		[SceneObject("./Sample/ChatScrollItem_Notice")]
		private ScrollItem chatItemSample_Notice = null;

		[SceneObject("./Sample/ChatScrollItem_RequestCard")]
		private ScrollItem chatItemSample_RequestCard = null;

		[SceneObject("./Copy/ChatScrollItem")]
		private ScrollItem chatItemCopy = null;

		[SceneObject("./Copy/ChatScrollItem_Me")]
		private ScrollItem chatItemCopy_Me = null;

		[SceneObject("./Copy/ChatScrollItem_Notice")]
		private ScrollItem chatItemCopy_Notice = null;

		[SceneObject("./Copy/ChatScrollItem_RequestCard")]
		private ScrollItem chatItemCopy_RequestCard = null;

		/// <summary>
		/// One queue per chat type, created on first Enqueue or Dequeue for that type.
		/// </summary>
		private Dictionary<ChatType, Queue<ScrollItem>> poolDic = new Dictionary<ChatType, Queue<ScrollItem>>();
	}
}
