/*
 * Shop screen part that keeps one instantiated ShopItemGroup per shop type under the scroll
 * content and changes them in response to dispatched messages. The add, update and remove handlers
 * all go through the shopItemGroups dictionary keyed by shop type, and each one toggles the
 * content's ContentSizeFitter to force a relayout. Clearing destroys every group and dispatches
 * InitShopScene. MoveToCategory tweens the content to a group while scrolling is off and the input
 * block is shown. The find handler searches the groups for a named item and reports its hierarchy
 * path.
 */
using Melvezo;
using DG.Tweening;
using IxmeZa;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Shop
{
	public class ShopUI_V2 : MVUIPartBehaviour
	{
		[SceneObject("./ScrollRect")]
		ScrollRect scrollRect;
		[SceneObject("./ScrollRect/Viewport/Content")]
		ContentSizeFitter scrollRectSizeFitter;
		[SceneObject("./InputBlock")]
		GameObject inputBlock;

		const string PREFAB_PATH = "Prefabs/UI/";
		const string PREFAB_NAME = "ShopItemGroup";

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so a shop type must be removed or cleared
		/// before it is added again.
		/// </summary>
		Dictionary<string, ShopItemGroup> shopItemGroups = new Dictionary<string, ShopItemGroup>();

		#region message

		/// <summary>
		/// Shared payload for add and update: Comment and Refresh go to the group title, DataList
		/// to its item list.
		/// </summary>
		public class ShopGroupMessage : MessageBase
		{
			public string ShopType { get; set; }
			public List<ShopItemUIData> DataList { get; set; } = null;
			public ShopItemGroup.RefreshData Refresh { get; set; }
			public string Comment = null;
        }

		public class AddShopGroup : ShopGroupMessage
		{
		}

		public class UpdateShopGroup : ShopGroupMessage
		{
		}

		public class RemoveShopGroup : MessageBase
		{
			public string ShopType { get; set; }
		}

		public class ClearShopGroup : MessageBase
		{
		}

		public class MoveToCategory : MessageBase
		{
			public string ShopType;
		};

		public class EnableInputBlock : MessageBase
		{
		};

		public class DisableInputBlock : MessageBase
		{
		};

		#endregion

		#region message handler
		[Handler]
		void Handler(AddShopGroup msg)
		{
			ShopItemGroup group = Object.Instantiate(BundleResources.Load<ShopItemGroup>(PREFAB_PATH + PREFAB_NAME), scrollRect.content.transform);
			group.InitTitle(msg.ShopType, msg.Comment, msg.Refresh);
			group.InitItemList(msg.ShopType, msg.DataList);
			group.name += "_" + msg.ShopType;
			shopItemGroups.Add(msg.ShopType, group);

			// Switching the fitter off and on makes it recompute the content size for the changed
			// children.
			scrollRectSizeFitter.enabled = false;
			scrollRectSizeFitter.enabled = true;
		}

		[Handler]
		void Handler(UpdateShopGroup msg)
		{
			if (shopItemGroups.ContainsKey(msg.ShopType))
			{
				ShopItemGroup group = shopItemGroups[msg.ShopType];
				group.InitTitle(msg.ShopType, msg.Comment, msg.Refresh);
				group.InitItemList(msg.ShopType, msg.DataList);
				group.name += "_" + msg.ShopType;

				scrollRectSizeFitter.enabled = false;
				scrollRectSizeFitter.enabled = true;
			}
			else
			{
				Debug.LogError($"<UI> {GetType().Name} {name} UpdateShopGroup : 등록된 키가 없습니다");
			}
		}

		[Handler]
		void Handler(RemoveShopGroup msg)
		{
			if (shopItemGroups.ContainsKey(msg.ShopType))
			{
				ShopItemGroup itemGroup = shopItemGroups[msg.ShopType];
				// Detaching first takes the group out of the content's children at once, whatever
				// DestroySelf does afterwards.
				itemGroup.transform.SetParent(null);
				itemGroup.DestroySelf();

				shopItemGroups.Remove(msg.ShopType);

				scrollRectSizeFitter.enabled = false;
				scrollRectSizeFitter.enabled = true;
			}
			else
			{
				Debug.LogError($"<UI> {GetType().Name} {name} RemoveShopGroup : 등록된 키가 없습니다");
			}
		}

		[Handler]
		void Handler(ClearShopGroup msg)
		{
			foreach (KeyValuePair<string, ShopItemGroup> group in shopItemGroups)
			{
				group.Value.DestroySelf();
			}
			shopItemGroups.Clear();

			scrollRect.content.ClearChildren();

			new ShopSceneModule.InitShopScene().Dispatch(null);
		}

		[Handler]
		void Handler(MoveToCategory msg)
		{
			if (shopItemGroups.ContainsKey(msg.ShopType))
			{
				ShopItemGroup group = shopItemGroups[msg.ShopType];
				RectTransform rectTransform = group.GetComponent<RectTransform>();

				float destPos = rectTransform.localPosition.y;
				int paddingTop = scrollRect.content.GetComponent<VerticalLayoutGroup>().padding.top;

				float contentScrollableHeight;
				// Anchoring the content higher than this would show empty space below the last
				// group.
				contentScrollableHeight = scrollRect.content.rect.height - scrollRect.viewport.rect.height;

				// The target is the negated group Y plus top padding, capped at the scroll limit.
				// Example: y = -500, padding 20 and scrollable height 300 give min(480, 300) =
				// 300.
				var tweener = scrollRect.content.DOAnchorPosY(Mathf.Min((destPos + paddingTop) * -1f, contentScrollableHeight), 0.4f);
				tweener.SetEase(Ease.InOutCubic);
				// Scrolling and input are held off only while the 0.4-second tween runs, and are
				// restored on completion.
				tweener.OnStart(delegate
				{
					scrollRect.enabled = false;
					inputBlock.SetActive(true);
				});
				tweener.OnComplete(delegate
				{
					scrollRect.enabled = true;
					inputBlock.SetActive(false);
				});

				ActiveTweenPool.Instance.Add(GetHashCode(), tweener);
			}
			else
			{
				Debug.LogError($"<UI> {GetType().Name} {name} MoveToCategory : 등록된 키가 없습니다");
			}
		}

		[Handler]
		void Handler(EnableInputBlock msg)
		{
			inputBlock.SetActive(true);
		}

		[Handler]
		void Handler(DisableInputBlock msg)
		{
			inputBlock.SetActive(false);
		}

		/// <summary>
		/// Returns true after filling Item and Path from the first group that finds the name, and
		/// false when no group has it.
		/// </summary>
		[Handler]
		bool Handler(ShopMessage.FindShopItemPathByName msg)
		{
			foreach (KeyValuePair<string, ShopItemGroup> group in this.shopItemGroups)
			{
				ShopItemGroup shopItemGroup = group.Value;
				var item = shopItemGroup.FindItemByName(msg.Name);
				if (item != null)
				{
					string path = "/" + item.name;
					// The loop below reuses item for its ancestors, so the match is kept in found.
					var found = item;
					// Prepends each parent's name up to the root, giving a path such as
					// "/Canvas/Shop/Item".
					while (item.transform.parent != null)
					{
						item = item.transform.parent.gameObject;
						path = "/" + item.name + path;
					}
					msg.Item = found;
					msg.Path = path;
					return true;
				}
            }
			return false;
        }
		#endregion
	}
}
