/*
 * Row for one guild level in the level list. It picks the current-level or other-level look, shows
 * the level and member cap, and builds one card slot per card request under the request group. The
 * slots are built by the CreateItem coroutine through a Chore created in Awake, so SetData only
 * clears the old slots and restarts that build.
 */
using System.Collections;
using ClientMV.Data;
using ClientMV.UI.StateSelector;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace ClientMV.UI.Guild
{
    public class GuildLevelScrollData : IScrollItemData
    {
        public GuildLevelData GuildLevelData;
        /// <summary>
        /// True for the row whose level equals the viewed guild's level.
        /// </summary>
        public bool IsMyGuild;
    }

    public class GuildLevelScrollItem : ScrollItem
    {
        [SceneObject("./")] private StateSelector_V3 selector;

        [SceneObject("./Text_GuildLV")] private UnityEngine.UI.Text levelText;
        [SceneObject("./Text_MaxMemberTitle/Text")] private UnityEngine.UI.Text memberMaxCountText;
        
        [SceneObject("./RequestCardGroup")] private Transform requestCardGroup;
        [SceneObject("./RequestCardGroup")] private CanvasGroup requestCardCanvasGroup;
        [SceneObject("./CardItem")] private GameObject cardItem;
        [SceneObject("./CardItemLast")] private GameObject cardItemLast;
        
        private GuildLevelScrollData data;
        private Chore createItemChore;

        protected override void Awake()
        {
            base.Awake();
            this.createItemChore = Chore.Create(this.CreateItem);
        }

        public override void SetData(IScrollItemData scrollData)
        {
            this.data = scrollData as GuildLevelScrollData;
            this.selector.Set(this.data.IsMyGuild ? "CurrentGuildLV" : "OtherGuildLV");
            this.levelText.text = $"Lv. {this.data.GuildLevelData.Level}";
            this.memberMaxCountText.text = this.data.GuildLevelData.MemberCount.ToString();
            // Removing the old slots first keeps a reused row from stacking the previous level's
            // cards on top of the new ones.
            this.requestCardGroup.ClearChildren();
            if (this.createItemChore != null)
            {
                // Calls Cancel and then Execute, so the build restarts for the newly bound data.
                this.createItemChore.Cancel();
                this.createItemChore.Execute();
            }
        }

        /// <summary>
        /// Waits until the row is active in the hierarchy before building, and keeps the request
        /// group transparent until every slot is filled.
        /// </summary>
        IEnumerator CreateItem()
        {
            while(!this.gameObject.activeInHierarchy) yield return null;
            
            this.requestCardCanvasGroup.alpha = 0;
            GameObject item;
            for (int i = 0; i < this.data.GuildLevelData.CardRequestList.Count; i++)
            {
                CardRequestData requestData = data.GuildLevelData.CardRequestList[i];
                
                // The final request uses the cardItemLast template. With 3 requests, indices 0 and
                // 1 clone cardItem and index 2 clones cardItemLast.
                item = Instantiate((this.data.GuildLevelData.CardRequestList.Count - 1) == i
                        ? this.cardItemLast
                        : this.cardItem,
                    this.requestCardGroup);
                item.SetActive(true);
                
                // One frame passes after each clone is activated, before its rarity state and
                // count text are set.
                yield return null;

                item.GetComponent<StateSelector_V3>().Set(requestData.CardRarity.ToString());
                item.FindChildByName<Text>("Text").text = requestData.Count.ToString();
            }

            yield return null;
            
            this.requestCardCanvasGroup.alpha = 1;
        }
    }
}
