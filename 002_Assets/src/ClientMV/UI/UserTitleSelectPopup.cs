/*
 * Fills a popup with one selectable row per given title plus a final no-title row, and marks the
 * current title. Picking a row sends the choice through the RPC module, which dispatches
 * UpdateTitle on success or logs the error on failure. The popup closes right after the request is
 * issued, without waiting for the reply.
 */
using EvtaRel;
using Melvezo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELRINOR.Network;
using ClientMV.Protocol;
using ClientMV.Sound;

namespace ClientMV.UI
{
    /// <summary>
    /// 유저 칭호 선택 팝업
    /// </summary>
    public class UserTitleSelectPopup : BasePopup
    {
        [SceneObject("./")]
        private CanvasGroup canvasGroup;

        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;

        [SceneObject("./Content")]
        private Transform contents;

        protected override void Awake()
        {
            base.Awake();

            bgTrigger.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, bgTrigger.gameObject);
                Close();
            });
        }

        public void Initialize(List<TitleName> titleList, TitleName myTitleName)
        {
            // The group stays transparent while rows are created and becomes visible only after
            // all of them are added.
            canvasGroup.alpha = 0.0f;
            gameObject.SetActive(true);

            for (int i = 0; i < titleList.Count; ++i)
            {
                var titleName = titleList[i];
                MakeUserTitleSelectItem(titleName, (titleName == myTitleName));
            }

            // The no-title row comes after the listed titles and is marked as selected when no
            // title is currently set.
            MakeUserTitleSelectItem(null, null == myTitleName);
            canvasGroup.alpha = 1.0f;

            Open();
        }

        private void MakeUserTitleSelectItem(TitleName titleName, bool isMyTitle)
        {
            // Each row is a new instance of the loaded prefab, parented under contents.
            var cloned = IxmeZa.BundleResources.Load<UserTitleSelectItem>(UIPrefabPath.UserTitleSelectItem);
            var item = UnityEngine.Object.Instantiate<UserTitleSelectItem>(cloned, contents);
            item.SetData(titleName, isMyTitle, () => {
                var rpcModule = GameSystem.FindModule<RPCModule>();
                rpcModule.Account.SetTitleAsync(titleName,
                    (result) => {
                        // Success is announced with an UpdateTitle message, while failure is only
                        // logged.
                        new UserProfileModule.UpdateTitle().Dispatch();
                    },
                    (result) => {
                        Trace.Error("SetTitleAsync is Failed: " + result.msg);
                    }
                );

                Close();
            });
        }
    }
}
