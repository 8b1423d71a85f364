/*
 * Shop screen UI that creates, refreshes and removes shop item groups inside a scroll view in
 * response to messages, and files each group under one or more tabs. Groups are kept twice: in a
 * dictionary keyed by shop type and in per-tab lists whose count comes from the tab control in
 * Init. The per-tab lists decide which groups show when a tab changes and whether each tab can be
 * pressed. Init must run before any AddShopGroup, because adding a group indexes the per-tab lists
 * directly. A black cover starts opaque and fades out once a scene transition completes, and an
 * input block overlay is toggled by messages and hidden when a purchase completes.
 */
using DG.Tweening;
using Melvezo;
using IxmeZa;
using Sirenix.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Shop
{
    using MessageBase = Melvezo.MessageBase;
    using SuccessRequestBase = Melvezo.SuccessRequestBase;
    using QueryBase = Melvezo.QueryBase;
    using Exit = Melvezo.Exit;
    using CompletedTransition = Presentation.SceneTransition.CompletedTransition;
    using SoundModule = Sound.SoundModule;
    using UISound = Sound.UISound;
    using OpenMailBoxPopup = Modal.ModalModule.OpenMailBoxPopup;
    using TabUI = Tab.TabUI;

    public class ShopUI : MVUIPartBehaviour
    {
        #region ComponentReference
        /// <summary>
        /// Holds both the group instances and the banners; ChangeContant disables it while it
        /// resets the content position.
        /// </summary>
        [SceneObject("./ScrollRect")]
        private MVScrollRect_V2 scrollRect;
        /// <summary>
        /// Shown by EnableInputBlock and hidden by either DisableInputBlock or CompleteBuyShopItem.
        /// </summary>
        [SceneObject("./InputBlock")]
        private GameObject inputBlock;
        /// <summary>
        /// Init wires its click to open the mailbox popup and play the click sound.
        /// </summary>
        [SceneObject("./TopInfomation/MailButton")]
        [HideInInspector]
        public readonly Button MailButton;
        /// <summary>
        /// Set to opaque black in Init and faded out on CompletedTransition.
        /// </summary>
        [SceneObject("./BlackCover")]
        private Image blackCover;
        /// <summary>
        /// Its alpha is dropped to 0 and faded back to 1 on every content change.
        /// </summary>
        [SceneObject("./ScrollRect/Content")]
        private CanvasGroup contentCanvasGroup;
        /// <summary>
        /// Tab indices here match the indices of shopItemGroupsByTab, and tabUI.Count sets how many
        /// per-tab lists exist.
        /// </summary>
        [SceneObject("./Tab/MenuTab")] private TabUI tabUI;
        #endregion
        
        
        /// <summary>
        /// Joined with PREFAB_NAME into "Prefabs/UI/ShopItemGroup", the prefab that each
        /// AddShopGroup instantiates.
        /// </summary>
        private const string PREFAB_PATH = "Prefabs/UI/";
        private const string PREFAB_NAME = "ShopItemGroup";
        
        #region PublicMessage
        /// <summary>
        /// Shared payload for AddShopGroup and UpdateShopGroup, where ShopType is the dictionary
        /// key.
        /// </summary>
        public class ShopGroupMessage : MessageBase
        {
            public string ShopType { get; set; }
            public List<ShopItemUIData> DataList { get; set; }
            public ShopItemGroup.RefreshData Refresh { get; set; }
            public string Comment;
            /// <summary>
            /// Tab indices that a new group is listed under; each must be below tabUI.Count, and
            /// UpdateShopGroup ignores it.
            /// </summary>
            public List<int> TabIndexList;
            public string CostType;
        }
        
        public class AddShopGroup : ShopGroupMessage { }
        public class UpdateShopGroup : ShopGroupMessage { }

        public class RemoveShopGroup : MessageBase
        {
            public string ShopType { get; set; }
        }
        public class ClearShopGroup : MessageBase { }

        public class SetTabIndex : MessageBase
        {
            public int TabIndex;
        }

        public class MoveToCategory : MessageBase
        {
            public string ShopType;
        }
        
        /// <summary>
        /// Path is built from names joined with "/" from the hierarchy root down to the item, and
        /// Item is the matched object.
        /// </summary>
        public class FindShopItemPathByName : QueryBase
        {
            public string Name;
            [Melvezo.QueryReply] public string Path;
            public GameObject Item;
        }

        /// <summary>
        /// Answered true once a group with ShopType is registered.
        /// </summary>
        public class AskShopItemExist : SuccessRequestBase
        {
            public string ShopType;
        }

        public class EnableInputBlock : MessageBase { }
        public class DisableInputBlock : MessageBase { }
        
        /// <summary>
        /// The banner is placed in the scroll content but is not tracked in any tab list, so tab
        /// changes do not hide it and only ClearShopGroup's ClearChildren removes it.
        /// </summary>
        public class AddBannerGroup : MessageBase
        {
            public string BannerPath;
        }
        #endregion
        
        
        
        /// <summary>
        /// Dictionary.Add throws if an AddShopGroup arrives with a ShopType that is already
        /// registered.
        /// </summary>
        private Dictionary<string, ShopItemGroup> shopItemGroups = new Dictionary<string, ShopItemGroup>();
        /// <summary>
        /// Duration in seconds for both the cover fade and the content fade.
        /// </summary>
        private readonly float MOVE_TO_DURATION = 0.5f;
        /// <summary>
        /// Entry i lists the groups shown for tab i, and one group may appear in several entries.
        /// </summary>
        private List<List<ShopItemGroup>> shopItemGroupsByTab = new List<List<ShopItemGroup>>();

        /// <summary>
        /// The cover is made opaque here so the content stays hidden until CompletedTransition
        /// fades it out.
        /// </summary>
        public void Init()
        {
            MailButton.onClick.AddListener(() =>
            {
                new OpenMailBoxPopup().Dispatch();
                SoundModule.PlayUISound(UISound.Click, MailButton.gameObject);
            });
            blackCover.SetActive(true);
            blackCover.color = new Color(0, 0, 0, 1);
            InitTab();
        }
        
        /// <summary>
        /// Looks up the first tab whose list holds the group for shopType, and returns null for an
        /// unregistered shop type.
        /// </summary>
        public Toggle GetTabButton(string shopType)
        {
            if (shopItemGroups.ContainsKey(shopType))
            {
                ShopItemGroup shop = shopItemGroups.GetOrDefault(shopType);
                int index = shopItemGroupsByTab.FindIndex(t => t.Contains(shop));
                return tabUI.GetToggleByIndex(index);
            }

            return null;
        }

        /// <summary>
        /// Returns the internal list of the first tab holding the group, not a copy, so changes by
        /// a caller alter this UI's state.
        /// </summary>
        public List<ShopItemGroup> GetShopItemGroupsByShopType(string shopType)
        {
            if (shopItemGroups.ContainsKey(shopType))
            {
                ShopItemGroup shop = shopItemGroups.GetOrDefault(shopType);
                int index = shopItemGroupsByTab.FindIndex(t => t.Contains(shop));
                return shopItemGroupsByTab[index];
            }

            return null;
        }

        /// <summary>
        /// There is no bounds check, so an index outside 0..tabUI.Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public List<ShopItemGroup> GetShopItemGroupsByTabIndex(int index)
        {
            return shopItemGroupsByTab[index];
        }

        public void SetToggleTabNewMarkByShopType(string shopType, bool value)
        {
            // True selects the "NewMarkOn" state and false selects "NewMarkOff".
            GetTabButton(shopType).GetComponent<StatusSelector>().Set(!value ? "NewMarkOff" : "NewMarkOn");
        }
        
        public void SetToggleTabNewMarkByTabIndex(int index, bool value)
        {
            tabUI.GetToggleByIndex(index).GetComponent<StatusSelector>().Set(!value ? "NewMarkOff" : "NewMarkOn");
        }
        
        #region Handler ClientMV
        [Handler]
        private void Handler(CompletedTransition msg)
        {
            // Any running cover fade is killed first so repeated transitions do not stack tweens
            // on the same image.
            ActiveTweenPool.Instance.Kill(blackCover.GetHashCode());
            var tweener = blackCover.DOFade(0, MOVE_TO_DURATION)
                .OnComplete(() =>
                {
                    blackCover.SetActive(false);
                });
            ActiveTweenPool.Instance.Add(blackCover.GetHashCode(), tweener);
        }
        #endregion

        #region Handler
        [Handler]
        private void Handler(AddShopGroup msg)
        {
            // Each group is a fresh prefab instance parented under the scroll content.
            var group = Instantiate(IxmeZa.BundleResources.Load<ShopItemGroup>(PREFAB_PATH + PREFAB_NAME),
                scrollRect.content.transform);
            group.InitTitle(msg.ShopType, msg.Comment, msg.Refresh, msg.CostType);
            group.InitItemList(msg.ShopType, msg.DataList);
            group.name += "_" + msg.ShopType;
            shopItemGroups.Add(msg.ShopType, group);

            // Adds the group to each listed tab, so an index repeated in TabIndexList adds the
            // group twice.
            msg.TabIndexList.ForEach(t =>
            {
                shopItemGroupsByTab[t].Add(group);
            });

            // Tabs become pressable as soon as they hold at least one group.
            CheckTabInteractive();
        }

        [Handler]
        private void Handler(UpdateShopGroup msg)
        {
            if (shopItemGroups.ContainsKey(msg.ShopType))
            {
                var group = shopItemGroups[msg.ShopType];
                group.InitTitle(msg.ShopType, msg.Comment, msg.Refresh, msg.CostType);
                group.InitItemList(msg.ShopType, msg.DataList);
                group.name += "_" + msg.ShopType;
            }
            else
            {
                Debug.LogError($"<UI> {GetType().Name} {name} UpdateShopGroup : 등록된 키가 없습니다");
            }
        }

        [Handler]
        private void Handler(RemoveShopGroup msg)
        {
            if (shopItemGroups.ContainsKey(msg.ShopType))
            {
                var group = shopItemGroups[msg.ShopType];
                // Unparenting first takes the group out of the scroll content at once.
                group.transform.SetParent(null);
                group.DestroySelf();
                
                shopItemGroups.Remove(msg.ShopType);
                // The group is removed from every tab list it was filed under.
                shopItemGroupsByTab.ForEach(t =>
                {
                    t.Remove(group);
                });
            }
            else
            {
                Debug.LogError($"<UI> {GetType().Name} {name} RemoveShopGroup : 등록된 키가 없습니다");
            }
            
            // This runs even when the key was missing, so tab states are always re-evaluated.
            CheckTabInteractive();
        }

        [Handler]
        private void Handler(ClearShopGroup msg)
        {
            foreach (var pair in shopItemGroups)
            {
                pair.Value.DestroySelf();
            }
            shopItemGroups.Clear();
            shopItemGroupsByTab.ForEach(t =>
            {
                t.Clear();
            });
            
            // This also destroys banners and any other children of the content.
            scrollRect.content.ClearChildren();
        }
        
        [Handler]
        private void Handler(SetTabIndex msg)
        {
            tabUI.SetIndex(msg.TabIndex, true);
            // The content is switched here directly and does not wait for the tab control's change
            // event.
            ChangeContant(msg.TabIndex);
        }

        [Handler]
        private void Handler(MoveToCategory msg)
        {
            if (shopItemGroups.ContainsKey(msg.ShopType))
            {
                var group = shopItemGroups.GetOrDefault(msg.ShopType);
                // Picks the first tab that contains the group.
                int index = shopItemGroupsByTab.FindIndex(t => t.Contains(group));
                tabUI.SetIndex(index, true);
            }
            else
            {
                Debug.LogError($"<UI> {GetType().Name} {name} MoveToCategory : 등록된 키가 없습니다");
            }
        }

        [Handler]
        private void Handler(EnableInputBlock msg)
        {
            inputBlock.SetActive(true);
        }

        [Handler]
        private void OnHandle(ShopMessage.CompleteBuyShopItem msg)
        {
            inputBlock.SetActive(false);
        }

        [Handler]
        private void Handler(DisableInputBlock msg)
        {
            inputBlock.SetActive(false);
        }

        [Handler]
        private bool Handler(FindShopItemPathByName msg)
        {
            foreach (var pair in shopItemGroups)
            {
                var group = pair.Value;
                var item = group.FindItemByName(msg.Name);

                if (item != null)
                {
                    // Example: an item "Item" under "Group" under root "Root" yields
                    // "/Root/Group/Item".
                    string path = "/" + item.name;
                    var found = item;
                    
                    while (item.transform.parent != null)
                    {
                        item = item.transform.parent.gameObject;
                        path = "/" + item.name + path;
                    }

                    // The loop reassigns item to each parent, so the matched object is kept in
                    // found.
                    msg.Item = found;
                    msg.Path = path;
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Handler RequeseHandler
        [RequestHandler]
        private IEnumerator Handler(AskShopItemExist request)
        {
            while (true)
            {
                if (shopItemGroups != null && shopItemGroups.ContainsKey(request.ShopType))
                {
                    yield return Exit.ReplyResult(request, true);
                }
                yield return null;
            }
        }
        #endregion

        [Handler]
        private void Handler(AddBannerGroup msg)
        {
            // A null or empty path is ignored, and a path whose asset fails to load is ignored as
            // well.
            if (msg.BannerPath.IsNullOrEmpty())
            {
                return;
            }

            var banner = IxmeZa.BundleResources.Load<GameObject>(msg.BannerPath);

            if (banner != null)
            {
                Instantiate(banner, scrollRect.content.transform);
            }
        }

        #region TabUI
        /// <summary>
        /// Rebuilds one empty list per tab and routes each tab change to ChangeContant.
        /// </summary>
        private void InitTab()
        {
            shopItemGroupsByTab.Clear();
            for (var i = 0; i < tabUI.Count; i++)
            {
                shopItemGroupsByTab.Add(new List<ShopItemGroup>());
            }
            tabUI.onValueChange.AddListener(value =>
            {
                ChangeContant(value);
            });
        }
        #endregion

        /// <summary>
        /// Content is hidden and the scroll rect disabled so it cannot move the content while the
        /// groups are swapped and the position reset.
        /// </summary>
        private void ChangeContant(int index, bool isMove = true)
        {
            ActiveTweenPool.Instance.Kill(contentCanvasGroup.GetHashCode());
            scrollRect.enabled = false;
            contentCanvasGroup.alpha = 0f;

            // All groups are hidden first, then only those filed under the selected tab are shown.
            shopItemGroups.ForEach(t =>
            {
                t.Value.SetActive(false);
            });
            shopItemGroupsByTab[index].ForEach(t =>
            {
                t.SetActive(true);
            });

            // With isMove true, which every caller here uses, y is set to -100; otherwise it is
            // set to 0, and x is kept.
            scrollRect.content.anchoredPosition = scrollRect.content.anchoredPosition.OverrideY(isMove ? -100 : 0);
            scrollRect.enabled = true;
            
            // Fades the content from 0 to 1 over 0.5 seconds, pooled under the canvas group's hash
            // so the next change can kill it.
            ActiveTweenPool.Instance.Add(contentCanvasGroup.GetHashCode(), contentCanvasGroup.DOFade(1f, MOVE_TO_DURATION));
        }

        /// <summary>
        /// A tab is interactable only while its list holds at least one group.
        /// </summary>
        private void CheckTabInteractive()
        {
            for (var i = 0; i < shopItemGroupsByTab.Count; i++)
            {
                tabUI.SetInteractable(i, shopItemGroupsByTab[i].Count > 0);
            }
        }
    }
}
