/*
 * Shows a popup list of servers, lets the player mark one, and on confirmation dispatches the
 * chosen server's Id and asks for the popup to be destroyed. Init turns each server entry into a
 * ServerListScrollItemData whose OnClick points back at the popup's OnClickItem, so every row
 * reports clicks by server name. OnClickItem updates the selection of all rows and stores the
 * chosen data in currentServerData, which OnClickSelect then reads. Awake hides the popup, so Init
 * must be called to show it.
 */
using Melvezo;
using ClientMV.Localization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Modal
{
    /// <summary>
    /// Per-row data handed to the scroll view; OnClick receives the row's Name, not its Id.
    /// </summary>
    public class ServerListScrollItemData : IScrollItemData
    {
        public string Name;
        public string Address;
        public bool Selected;
        public int Id;

        public System.Action<string> OnClick;
    }

    public class ServerListScrollItem : ScrollItem
    {
        [Melvezo.SceneObject("./")]
        Button button;
        [Melvezo.SceneObject("./ServerName")]
        Text serverName;
        [Melvezo.SceneObject("./DescriptionText")]
        Text description;
        [Melvezo.SceneObject("./Select")]
        StatusSelector statusSelector;

        public bool Selected { get; private set; }

        ServerListScrollItemData itemData;
        System.Action<string> onClickButton;

        protected override void Awake()
        {
            base.Awake();

            // OnSelect is registered before the sound listener, so the selection callback runs
            // before the click sound.
            button.onClick.AddListener(this.OnSelect);
            button.onClick.AddListener(() =>
            {
                ClientMV.Sound.SoundModule.PlayUISound(ClientMV.Sound.UISound.Click, button.gameObject);
            });
        }

        /// <summary>
        /// data must be a ServerListScrollItemData; with any other type itemData becomes null and
        /// reading Name fails.
        /// </summary>
        public override void SetData(IScrollItemData data)
        {
            this.itemData = data as ServerListScrollItemData;

            FontManager.CheckDefaultFont(serverName).text = this.itemData.Name;
            FontManager.CheckDefaultFont(description).text = this.itemData.Address;

            this.onClickButton = itemData.OnClick;

            this.SetSelect(itemData.Selected);
        }

        public ServerListScrollItemData GetItemData()
        {
            return this.itemData;
        }

        public void SetSelect(bool selected)
        {
            this.Selected = selected;
            // The StatusSelector states "Select" and "UnSelect" switch the row's look.
            this.statusSelector.Set(!this.Selected ? "UnSelect" : "Select");
        }

        /// <summary>
        /// Clicking a row that is already selected does nothing, so the popup is only told about
        /// clicks that change the selection.
        /// </summary>
        void OnSelect()
        {
            if (!this.Selected)
            {
                this.onClickButton?.Invoke(this.itemData.Name);
            }
        }
    }

    public class ServerListSelectPopupMessage
    {
        public class SetServerList : Melvezo.MessageBase
        {
            public List<ServerListScrollItemData> ServerList;
        }
    }

    public class ServerListData : Melvezo.MessageBase
    {
        public string SelectedServerName;
        public List<ServerListScrollItemData> ServerList;
    }

    /// <summary>
    /// Carries the Id of the server confirmed in ServerListSelectPopup.OnClickSelect.
    /// </summary>
    public class ResumeStartSceneLoadingAfterSelectServer : Melvezo.MessageBase
    {
        public int Id;
    }

    public class ServerListSelectPopup : MVUIPartBehaviour
    {
        [Melvezo.SceneObject("./")]
        StatusSelector statusSelector;
        [Melvezo.SceneObject("./ScrollRect")]
        MVScrollRect scrollRect;
        [Melvezo.SceneObject("./SelectButton")]
        Button selectButton;

        ServerListScrollItemData currentServerData;

        protected override void Awake()
        {
            base.Awake();
            this.statusSelector = this.GetComponent<StatusSelector>();

            this.selectButton.onClick.AddListener(this.OnClickSelect);
            this.gameObject.SetActive(false);
            this.selectButton.onClick.AddListener(() =>
            {
                ClientMV.Sound.SoundModule.PlayUISound(ClientMV.Sound.UISound.Confirm);
            });
        }

        /// <summary>
        /// A row is marked selected when its ServerName equals selectedServerName. If no row
        /// matches, currentServerData keeps its earlier value, which is null on first use, and the
        /// Select button does nothing until a row is clicked. If several rows share the name, the
        /// last one becomes current.
        /// </summary>
        public void Init(List<ModalModule.OpenServerListPopupMessage.ServerData> serverList, string selectedServerName)
        {
            this.gameObject.SetActive(true);
            statusSelector.Set("Open");

            var scrollData = new List<ServerListScrollItemData>();
            foreach (var serverData in serverList)
            {
                var newScrollData = new ServerListScrollItemData()
                {
                    Name = serverData.ServerName,
                    Address = serverData.GameServer,
                    Selected = serverData.ServerName == selectedServerName,
                    Id = serverData.Id,
                    OnClick = OnClickItem
                };
                scrollData.Add(newScrollData);

                if (selectedServerName == newScrollData.Name)
                {
                    this.currentServerData = newScrollData;
                }
            }

            this.scrollRect.SetData<ServerListScrollItemData>(scrollData);
        }

        /// <summary>
        /// Rows are matched by name: the matching row is selected and every other row cleared. Rows
        /// that have not received data yet are skipped. Each item in the list must be a
        /// ServerListScrollItem, or the cast in the foreach fails.
        /// </summary>
        void OnClickItem(string serverName)
        {
            var itemList = this.scrollRect.GetItemList();
            foreach (ServerListScrollItem item in itemList)
            {
                var itemData = item.GetItemData();
                if (itemData == null)
                {
                    continue;
                }
                if (serverName == itemData.Name)
                {
                    item.SetSelect(true);
                    this.currentServerData = itemData;
                }
                else
                {
                    item.SetSelect(false);
                }
            }
        }

        /// <summary>
        /// The Id is dispatched before the popup asks to be destroyed.
        /// </summary>
        void OnClickSelect()
        {
            if (this.currentServerData == null)
                return;

            ResumeStartSceneLoadingAfterSelectServer message = new ResumeStartSceneLoadingAfterSelectServer();
            message.Id = this.currentServerData.Id;
            message.Dispatch();

            var destroyModalInstanceMessage = new ModalModule.DestroyModalInstanceMessage();
            destroyModalInstanceMessage.Target = this.gameObject;
            destroyModalInstanceMessage.Dispatch();
        }
    }
}
