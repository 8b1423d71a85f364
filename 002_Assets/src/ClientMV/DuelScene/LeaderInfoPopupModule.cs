/*
 * Shows a popup comparing the two duel leaders: each side's portrait, name and skill text. The
 * popup registers itself with the modal stack, so the back button or a close request can dismiss
 * it. Init runs once on registration and gives each portrait its own copy of its material, with a
 * mask texture set on it. Show fills the player's side, then the opponent's side, then sets the
 * Show state and pushes the popup. Close runs either directly or through a ClosePopupRequest; the
 * request is held until the hide tween ends and is answered after the popup is popped.
 */
using ClientMV.Localization;
using ClientMV.Data;
namespace ClientMV.DuelScene
{
    using DG.Tweening;
    using Melvezo;
    using ClientMV.AssetBundle;
    using static ClientMV.Data.DB;
    using ClientMV.Sound;
    using UnityEngine;
    using UnityEngine.UI;
    
    using ClientMV.UI;
    using ClientMV.UI.Modal;
    using ClientMV.UI.StateSelector;
    
    using EvtaRel;
    using IxmeZa;

    /// <summary>
    /// Fields are filled from their SceneObject paths. contentRoot and contentStatus point at the
    /// same object: one is the GameObject that is shown or hidden, the other is its state selector.
    /// </summary>
    internal class LeaderInfoPopupModule : Melvezo.Module, IPopup
    {
        [SceneObject("LeaderInfoPopup/LeaderInfo")]
        private GameObject contentRoot;

        [SceneObject("LeaderInfoPopup/LeaderInfo")]
        private StateSelector_V3 contentStatus;

        [SceneObject("LeaderInfoPopup/MyLeaderImage")]
        private Image myLeaderImage;

        [SceneObject("LeaderInfoPopup/MyLeaderName")]
        private Text myLeaderNameText;

        [SceneObject("LeaderInfoPopup/MyLeaderDescription")]
        private Text myLeaderDescriptionText;

        [SceneObject("LeaderInfoPopup/OppoLeaderImage")]
        private Image oppoLeaderImage;

        [SceneObject("LeaderInfoPopup/OppoLeaderName")]
        private Text oppoLeaderNameText;

        [SceneObject("LeaderInfoPopup/OppoLeaderDescription")]
        private Text oppoLeaderDescriptionText;

        /// <summary>
        /// Pending close request. It is non-null while a hide is running, and it is answered and
        /// cleared once the popup has been popped.
        /// </summary>
        ClosePopupRequest closePopupRequest;

        #region IPopup
        /// <summary>
        /// The modal stack treats the content object as the popup, so that object's active flag
        /// decides whether a close request is handled.
        /// </summary>
        public GameObject GameObject => this.contentRoot;

        public bool UseBackButton => true;

        public bool IsSytemPopup { get; set; }
        #endregion

        // 초기화
        public override void OnRegistered()
        {
            this.Init();
        }

        [Melvezo.RequestHandler]
        void IPopup.OnHandler(ClosePopupRequest msg)
        {
            // Requests meant for another popup, repeats during a running close, and requests while
            // the content is hidden are answered at once, so the sender is never left waiting.
            if (msg.Popup != this || this.closePopupRequest != null || !this.contentRoot.activeSelf)
            {
                msg.Reply();
                return;
            }

            SoundModule.PlayUISound(UISound.Cancel);
            // The reply is delayed: storing the request lets Close answer it only after the hide
            // animation ends and the popup has been popped.
            this.closePopupRequest = msg;
            this.Close();
        }

        public void Show(
            string myLeaderName, string myUserName, string myLeaderDesc,
            string oppoLeaderName, string oppoUserName, string oppoLeaderDesc, bool oppoLeaderSkillUse
            )
        {
            // If the player's leader has no data, nothing is shown and the popup is not pushed.
            LeaderData myLeaderData = LeaderDataRepository.Find(myLeaderName);

            if (myLeaderData == null)
            {
                return;
            }

            Sprite myLeaderDisplaySprite = AssetBundleManager.LoadCardAsset<Sprite>(myLeaderName, "character");
            // The display name is the translated current alias key from the card data. It is used
            // unless the leader is a player character and a nickname was given.
            string uniqueKey = CardDataRepository.GetCardData(myLeaderName).currentAliasKey;
            string myLeaderName_Loc = LocalizationDataRepository.TranslateText(uniqueKey);

            this.contentRoot.SetActive(true);
            this.myLeaderImage.sprite = myLeaderDisplaySprite;
            this.myLeaderImage.ResizeImageWithHeight(1024);

            // 유저의 리더일 경우 닉네임으로 변경 시켜준다.
            if (LeaderDataRepository.IsPlayerCharacterName(myLeaderName) && !myUserName.IsNullOrEmpty())
            {
                FontManager.CheckDefaultFont(this.myLeaderNameText).text = myUserName;
            }
            else
            {
                FontManager.CheckDefaultFont(this.myLeaderNameText).text = myLeaderName_Loc;
            }

            // A description passed by the caller wins. Otherwise the leader's localized skill text
            // is formatted with its trigger values; for example, a text holding {0} with values
            // ["3"] gets 3 in place of {0}.
            if (!myLeaderDesc.IsNullOrEmpty())
            {
                FontManager.CheckDefaultFont(this.myLeaderDescriptionText).text = myLeaderDesc;
            }
            else
            {
                // TranslateText may return null, which is replaced by an empty string so that
                // string.Format receives a string.
                string myLeaderSkillDescription = LocalizationDataRepository.TranslateText(myLeaderData.DescKey) ?? string.Empty;
                string[] myLeaderTriggerValue = LeaderDataRepository.GetLeaderTriggerValue(myLeaderData.Name).ToArray();
                
                FontManager.CheckDefaultFont(this.myLeaderDescriptionText).text = string.Format(myLeaderSkillDescription, myLeaderTriggerValue);
            }

            // In blitz mode, a non-empty description is swapped for one fixed localized text; an
            // empty description stays empty.
            if (new CardView.IsBlitzMode().Query())
            {
                if (!this.myLeaderDescriptionText.text.IsNullOrEmpty())
                {
                    FontManager.CheckDefaultFont(this.myLeaderDescriptionText).text = LocalizationDataRepository.TranslateText("Text/_workbench_dev01_3/Canvas/LeaderListScrollItem/Contents/Select/SkillText/F3FB07EB");
                }
            }

            // Returning here leaves the player's side filled and the content active, but skips the
            // Show state and the modal push.
            LeaderData oppoLeaderData = LeaderDataRepository.Find(oppoLeaderName);

            if (oppoLeaderData == null)
            {
                return;
            }

            Sprite oppoLeaderDisplaySprite = AssetBundleManager.LoadCardAsset<Sprite>(oppoLeaderName, "character");
            string uniqueKey_opp = CardDataRepository.GetCardData(oppoLeaderName).currentAliasKey;
            string oppoLeaderName_Loc = LocalizationDataRepository.TranslateText(uniqueKey_opp);

            this.contentRoot.SetActive(true);
            this.oppoLeaderImage.sprite = oppoLeaderDisplaySprite;
            this.oppoLeaderImage.ResizeImageWithHeight(1024);

            // 유저의 리더일 경우 닉네임으로 변경 시켜준다.
            if (LeaderDataRepository.IsPlayerCharacterName(oppoLeaderName) && !oppoUserName.IsNullOrEmpty())
            {
                FontManager.CheckDefaultFont(this.oppoLeaderNameText).text = oppoUserName;
            }
            else
            {
                FontManager.CheckDefaultFont(this.oppoLeaderNameText).text = oppoLeaderName_Loc;
            }

            // Unlike the player's side, the skill text appears only when oppoLeaderSkillUse is
            // set. Otherwise the field is cleared, so text from an earlier Show does not remain.
            if (!oppoLeaderDesc.IsNullOrEmpty())
            {
                FontManager.CheckDefaultFont(this.oppoLeaderDescriptionText).text = oppoLeaderDesc;
            }
            else if (oppoLeaderSkillUse)
            {
                string oppoLeaderSkillDescription = LocalizationDataRepository.TranslateText(oppoLeaderData.DescKey) ?? string.Empty;
                string[] oppoLeaderTriggerValue = LeaderDataRepository.GetLeaderTriggerValue(oppoLeaderData.Name).ToArray();

                FontManager.CheckDefaultFont(this.oppoLeaderDescriptionText).text = string.Format(oppoLeaderSkillDescription, oppoLeaderTriggerValue);
            }
            else
            {
                FontManager.CheckDefaultFont(this.oppoLeaderDescriptionText).text = string.Empty;
            }

            if (new CardView.IsBlitzMode().Query())
            {
                if (!this.oppoLeaderDescriptionText.text.IsNullOrEmpty())
                {
                    FontManager.CheckDefaultFont(this.oppoLeaderDescriptionText).text = LocalizationDataRepository.TranslateText("Text/_workbench_dev01_3/Canvas/LeaderListScrollItem/Contents/Select/SkillText/F3FB07EB");
                }
            }

            // The state is set before the push, so the popup is already in its shown state when
            // the modal stack receives it.
            this.contentStatus.Set("Show");

            new ModalModule.PushPopup { Popup = this }.Dispatch();
        }

        public void Close()
        {
            // Without the scene objects there is nothing to animate, so the popup is popped and
            // any pending request is answered at once.
            if (this.contentRoot == null || contentStatus == null)
            {
                new ModalModule.PopPopup { Popup = this }.Dispatch();

                // 팝업처리
                if (this.closePopupRequest != null)
                {
                    this.closePopupRequest.Reply();
                    this.closePopupRequest = null;
                }
                return;
            }
            // 조립
            contentStatus.Set("Hide");
            var seq = DOTween.Sequence();
            // The 0.15-second scale-X tween to 1 sets when the completion callback runs. That
            // callback deactivates the content, pops the popup, and only then answers the stored
            // request.
            var tweener = this.contentRoot.transform.DOScaleX(1, 0.15f).OnComplete(() =>
            {
                if (this.contentRoot != null)
                {
                    this.contentRoot.SetActive(false);
                }

                new ModalModule.PopPopup { Popup = this }.Dispatch();

                // 팝업처리
                if (this.closePopupRequest != null)
                {
                    this.closePopupRequest.Reply();
                    this.closePopupRequest = null;
                }
            });
            seq.Join(tweener);
            seq.Play();
            // The sequence is registered in ActiveTweenPool under this object's hash code.
            ActiveTweenPool.Instance.Add(this.GetHashCode(), seq);
        }

        public void QuickClose()
        {
            // Quick close takes the same animated path as Close.
            this.Close();
        }

        private void Init()
        {
            // Each portrait material is instantiated first, so setting _MaskTex changes only this
            // popup's copy and not the shared material.
            var maskTexture = BundleResources.Load<Sprite>("Images/Battlefield/LeaderAlpha");
            // My
            this.myLeaderImage.material = Instantiate(this.myLeaderImage.material);
            this.myLeaderImage.material.SetTexture("_MaskTex", maskTexture.texture);
            // Opponent
            this.oppoLeaderImage.material = Instantiate(this.oppoLeaderImage.material);
            this.oppoLeaderImage.material.SetTexture("_MaskTex", maskTexture.texture);
        }
    }
}
