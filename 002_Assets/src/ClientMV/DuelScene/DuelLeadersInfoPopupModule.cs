/*
 * Popup that shows the local and opposing duel leaders side by side, with a portrait, a displayed
 * name and a skill description for each. Show fills both halves from leader, card and localization
 * data, switches the content state to "Show" and pushes itself onto the popup stack. Closing goes
 * through Close, either directly or from a ClosePopupRequest that is held until the hide tween
 * completes and the popup is popped. Init runs on registration and gives each portrait its own
 * material with a shared alpha mask.
 */
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI;
using static ClientMV.UI.Modal.ModalModule;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using Sirenix.OdinInspector;
using ClientMV.UI.StateSelector;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	class DuelLeadersInfoPopupModule : Module, IPopup
	{
		#region Properties

		/// <summary>
		/// The popup stack treats contentRoot as this popup's object.
		/// </summary>
		public GameObject GameObject
		{
			get { return contentRoot; }
		}

		public bool UseBackButton
		{
			get { return true; }
		}

		public bool IsSytemPopup { get; set; }

		#endregion

		#region Declarations

		/// <summary>
		/// contentRoot and contentStatus are bound to the same scene path, as a GameObject and as
		/// its state selector.
		/// </summary>
		[SceneObject("DuelLeadersInfoPopup/LeaderInfo")]
		GameObject contentRoot = null;
		[SceneObject("DuelLeadersInfoPopup/LeaderInfo")]
		StateSelector_V3 contentStatus = null;

		[SceneObject("DuelLeadersInfoPopup/MyLeaderImage")]
		Image myLeaderImage = null;
		[SceneObject("DuelLeadersInfoPopup/MyLeaderName")]
		Text myLeaderNameText = null;
		[SceneObject("DuelLeadersInfoPopup/MyLeaderDescription")]
		Text myLeaderDescriptionText = null;

		[SceneObject("DuelLeadersInfoPopup/OppoLeaderImage")]
		Image oppoLeaderImage = null;
		[SceneObject("DuelLeadersInfoPopup/OppoLeaderName")]
		Text oppoLeaderNameText = null;
		[SceneObject("DuelLeadersInfoPopup/OppoLeaderDescription")]
		Text oppoLeaderDescriptionText = null;

		/// <summary>
		/// Non-null while a close request is waiting for the hide tween; it is replied to and
		/// cleared once the popup is popped.
		/// </summary>
		ClosePopupRequest closePopupRequest;

		#endregion

		#region Mono & Network
        
		public override void OnRegistered()
		{
            Init();
		}

		[RequestHandler]
		public void OnHandler(ClosePopupRequest msg)
		{
			// Requests for other popups, a second request while one is pending, and requests while
			// the content is already hidden are all answered at once, without closing.
			if (msg.Popup != (IPopup)this || closePopupRequest != null || !contentRoot.activeSelf )
			{
				msg.Reply();
				return;
			}

			SoundModule.PlayUISound(UISound.Cancel);

			closePopupRequest = msg;
			Close();
		}

		#endregion

		#region Methods

		public void Show(string myLeaderName, string myUserName, string myLeaderDesc, string oppoLeaderName, string oppoUserName, string oppoLeaderDesc, bool oppoLeaderSkillUse)
		{
            // If the local leader is unknown, the method returns before anything is shown.
            LeaderData myLeader = LeaderDataRepository.Find(myLeaderName);
			if (null == myLeader)
				return;

			Sprite myLeaderSprite = AssetBundleManager.LoadCardAsset<Sprite>(myLeaderName, "character");

			string myAliasKey = CardDataRepository.GetCardData(myLeaderName).currentAliasKey;
			string myLeaderAliasName = LocalizationDataRepository.TranslateText(myAliasKey);

			#region SetMyLeaderInfo

			contentRoot.SetActive(true);
			myLeaderImage.sprite = myLeaderSprite;
			myLeaderImage.ResizeImageWithHeight(1024.0f);

			// A player character shows the user's own name when one is given; otherwise the
			// localized alias of the card is shown.
			if (LeaderDataRepository.IsPlayerCharacterName(myLeaderName) && !myUserName.IsNullOrEmpty())
			{
				FontManager.CheckDefaultFont(myLeaderNameText).text = myUserName;
			}
			else
			{
				FontManager.CheckDefaultFont(myLeaderNameText).text = myLeaderAliasName;
			}

			if (!myLeaderDesc.IsNullOrEmpty())
			{
				FontManager.CheckDefaultFont(myLeaderDescriptionText).text = myLeaderDesc;
			}
			else
			{
                // string.Format receives the string array as its argument list. A description
                // "Deal {0} damage" with trigger values ["3"] reads "Deal 3 damage", and a
                // placeholder with no matching value throws FormatException.
                string myLeaderDescription = LocalizationDataRepository.TranslateText(myLeader.DescKey) ?? "";
                string[] values = LeaderDataRepository.GetLeaderTriggerValue(myLeader.Name).ToArray();
                FontManager.CheckDefaultFont(myLeaderDescriptionText).text = string.Format(myLeaderDescription, values);
			}

			// In blitz mode, any non-empty description is replaced by one fixed localized text; an
			// empty one stays empty.
			if (new CardView.IsBlitzMode().Query(null))
			{
				if (!myLeaderDescriptionText.text.IsNullOrEmpty())
					FontManager.CheckDefaultFont(myLeaderDescriptionText).text = LocalizationDataRepository.TranslateText("Text/_workbench_ys37003_3/Canvas/LeaderListScrollItem/Contents/Select/SkillText/F3FB07EB");
			}

			#endregion

			LeaderData oppoLeader = LeaderDataRepository.Find(oppoLeaderName);
			// An unknown opposing leader also ends the method here, before the state change and
			// the PushPopup dispatch.
			if (null == oppoLeader)
				return;

			Sprite oppoLeaderSprite = AssetBundleManager.LoadCardAsset<Sprite>(oppoLeaderName, "character");

			string oppoAliasKey = CardDataRepository.GetCardData(oppoLeaderName).currentAliasKey;
			string oppoLeaderAliasName = LocalizationDataRepository.TranslateText(oppoAliasKey);

			#region SetOppoLeaderInfo

			contentRoot.SetActive(true);
			oppoLeaderImage.sprite = oppoLeaderSprite;
			oppoLeaderImage.ResizeImageWithHeight(1024.0f);

			if (LeaderDataRepository.IsPlayerCharacterName(oppoLeaderName) && !oppoUserName.IsNullOrEmpty())
			{
				FontManager.CheckDefaultFont(oppoLeaderNameText).text = oppoUserName;
			}
			else
			{
				FontManager.CheckDefaultFont(oppoLeaderNameText).text = oppoLeaderAliasName;
			}

			// Unlike the local side, the opponent's data description is used only when the
			// opponent's leader skill is usable; otherwise the text is blank.
			if (!oppoLeaderDesc.IsNullOrEmpty())
			{
				FontManager.CheckDefaultFont(oppoLeaderDescriptionText).text = oppoLeaderDesc;
			}
			else if (oppoLeaderSkillUse)
			{
                string oppoLeaderDescriptionText1 = LocalizationDataRepository.TranslateText(oppoLeader.DescKey) ?? "";
                string[] values = LeaderDataRepository.GetLeaderTriggerValue(oppoLeader.Name).ToArray();
                FontManager.CheckDefaultFont(oppoLeaderDescriptionText).text = string.Format(oppoLeaderDescriptionText1, values);
			}
			else
			{
				FontManager.CheckDefaultFont(oppoLeaderDescriptionText).text = string.Empty;
			}

			if (new CardView.IsBlitzMode().Query(null))
			{
				if (!oppoLeaderDescriptionText.text.IsNullOrEmpty())
					FontManager.CheckDefaultFont(oppoLeaderDescriptionText).text = LocalizationDataRepository.TranslateText("Text/_workbench_ys37003_3/Canvas/LeaderListScrollItem/Contents/Select/SkillText/F3FB07EB");
			}
			#endregion

			contentStatus.Set("Show");
			new PushPopup { Popup = this }.Dispatch();
		}

		public void Close()
		{
			// Without its scene objects there is nothing to animate, so the popup is popped and
			// any pending request is answered immediately.
			if (contentRoot == null || contentStatus == null)
			{
				new PopPopup { Popup = this }.Dispatch();
				if (closePopupRequest != null)
				{
					closePopupRequest.Reply();
					closePopupRequest = null;
				}
				return;
			}

			contentStatus.Set("Hide");

			Sequence seq = DOTween.Sequence();
			// The deactivation, PopPopup and request reply all happen in the completion callback
			// of this 0.15-second X-scale tween toward 1.0, not immediately.
			var tween = contentRoot.transform.DOScaleX(1.0f, 0.15f).OnComplete(() =>
			{
				if (contentRoot != null)
					contentRoot.SetActive(false);

				new PopPopup { Popup = this }.Dispatch();
				if (closePopupRequest != null)
				{
					closePopupRequest.Reply();
					closePopupRequest = null;
				}
			});
			seq.Join(tween);
			seq.Play();
			// The sequence is registered in ActiveTweenPool under this object's hash code.
			ActiveTweenPool.Instance.Add(GetHashCode(), seq);
		}

        /// <summary>
        /// Closes exactly as Close does, including the same tween.
        /// </summary>
        public void QuickClose()
        {       
            Close();
        }

        private void Init()
        {
            Sprite sprite = BundleResources.Load<Sprite>("Images/Battlefield/LeaderAlpha");
           
            // Instantiating copies the material, so setting _MaskTex on one portrait changes
            // neither the shared material asset nor the other portrait.
            myLeaderImage.material = UnityEngine.Object.Instantiate(myLeaderImage.material);
            myLeaderImage.material.SetTexture("_MaskTex", sprite.texture);

            oppoLeaderImage.material = UnityEngine.Object.Instantiate(oppoLeaderImage.material);
            oppoLeaderImage.material.SetTexture("_MaskTex", sprite.texture);
        }

        #endregion
    }
}
