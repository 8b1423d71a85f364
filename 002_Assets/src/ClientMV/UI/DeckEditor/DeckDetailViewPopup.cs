/*
 * Shows a read-only popup of one deck, with the leader card, its name and skill text, the deck's
 * card views, and optional deck-select and share buttons. Initialize fills everything without
 * animation and then opens the popup. Each later UpdateCurrentDeck message refills it through the
 * same SetDeckCardList path, this time as an ordered flip sequence that keeps the deck-select
 * button disabled while it runs. When sharing is enabled, MakeShareDeckImage hides the buttons and
 * title, renders the popup to a texture, crops a default-screen-sized area from its center and
 * writes it as a JPEG in the temporary cache. A second Initialize overload shows a stage deck from
 * plain data lists, with both buttons hidden.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using EvtaRel;
using EvtaRel.Data;
using IxmeZa;
using ClientMV.Data;
using ClientMV.DeckEditor;
using DeckType = ClientMV.DeckEditor.DeckType;
using ClientMV.UI.Common;
using ClientMV.UI.Modal;
using ClientMV.Sound;
using Melvezo;
using SELRINOR.Network;
using System.Runtime.CompilerServices;
using ClientMV.Localization;
using static ClientMV.UI.Modal.ModalModule;
using UnityEngine.Rendering;
using ShareButtonHelper = ZenviRen.UI.ShareButtonHelper;
using static Melvezo.ToyModule;
using DG.Tweening;

namespace ClientMV.UI.DeckEditor
{
    using static ClientMV.Data.DB;
    public class DeckDetailViewPopup : BasePopup
    {
        [SceneObject("./Button_Back")]
        Button backButton;

        [SceneObject("./TitleText")]
        Transform titleText;
        
        [SceneObject("./Button_DeckSelect/Text")]
        Text deckSelectButtonText;
        [SceneObject("./Button_DeckSelect")]
        Button deckSelectButton;

        [SceneObject("./Button_Share")]
        Button shareButton;

        /// <summary>
        /// Shown only while the share image renders; every use checks it for null, so the popup
        /// works without it.
        /// </summary>
        [SceneObject("./CaptureGroup")]
        GameObject captureGroup;

        [SceneObject("./LeaderGroup")]
        LeaderCardSlot leaderSlot;
        [SceneObject("./LeaderNameText")]
        Text leaderNameText;

        [SceneObject("./DescriptionText")]
        Text descriptionText;

        [SceneObject("./DeckCardList")]
        Transform cardListRoot;

        /// <summary>
        /// Set by either Initialize; SetDeck reads it, so the share button can appear only in this
        /// mode.
        /// </summary>
        bool isDeckEidtor;
        ShareButtonHelper shareButtonHelper;

        /// <summary>
        /// Slot views in hierarchy order, matched index by index with the deck's cards in SetDeck
        /// and with the stage deck's lists.
        /// </summary>
        List<CardViewImage> cardViewList;

        protected override void Awake()
        {
            base.Awake();
            backButton.onClick.AddListener(() => {
                SoundModule.PlayUISound(UISound.Cancel, backButton.gameObject);
                Close();
            });
            deckSelectButton.onClick.AddListener(OnClickChangeDeckSelectButton);

            // The default GetComponentsInChildren skips inactive children, so only views active at
            // Awake become slots.
            cardViewList = new List<CardViewImage>(cardListRoot.GetComponentsInChildren<CardViewImage>());

            // A placement message with a fixed id is dispatched each time the popup awakes.
            new CreateTapjoyPlacement()
            {
                placementID = "Deck_detail"
            }.Dispatch();
        }

        /// <summary>
        /// isSelect drives the deck-select button, and isDeckEidtor turns on sharing with
        /// MakeShareDeckImage as the image source. The cards are filled with init true, so no flip
        /// animation runs before Open.
        /// </summary>
        public void Initialize(DeckInfo deckInfo, bool isSelect, bool isDeckEidtor)
        {
            this.isDeckEidtor = isDeckEidtor;
            if (isDeckEidtor)
            {
                shareButtonHelper = shareButton.GetOrAddComponent<ShareButtonHelper>();
                shareButtonHelper.ImageFileForSharing = MakeShareDeckImage;
                shareButton.SetActive(true);
            }
            else
            {
                shareButton.SetActive(false);
            }


            deckSelectButton.SetActive(isSelect);
            
            SetDeckCardList(deckInfo, true);
            Open();
        }

        [Handler]
        private void Handler(DeckModule.UpdateCurrentDeck msg)
        {
            // Later deck changes take the animated path (init false).
            SetDeckCardList(msg.DeckInfo, false);
        }

        void SetDeckCardList(DeckInfo deckInfo, bool init = false)
        {
            SetLeader(deckInfo.LeaderCard, init);
            SetDeck(deckInfo, init);
        }

        void SetLeader(string leaderName, bool init)
        {
            // The leader name maps to a card, and that card's currentAliasKey is the fallback text
            // for the name label.
            LeaderData leaderData = LeaderDataRepository.Find(leaderName);
            CardData cardData = CardDataRepository.GetCardData(leaderData.Name);

            string aliasKey = cardData.currentAliasKey;

            // InitLeader runs on the first fill and SetLeader on updates.
            if (init)
                leaderSlot.InitLeader(cardData);
            else
                leaderSlot.SetLeader(cardData);

            // Other leaders always show their alias text. A player-character leader shows the
            // server user name when it is set, and the alias otherwise.
            if (!LeaderDataRepository.IsPlayerCharacterName(leaderData.Name))
            { 
                TextTranslatorEx.SetTextTranslator(leaderNameText, aliasKey);
            }
            else
            {
                ServerDataModule serverDataModule = GameSystem.FindModule<ServerDataModule>();

                if (!serverDataModule.UserName.IsNullOrEmpty())
                {
                    FontManager.CheckDefaultFont(leaderNameText).text = serverDataModule.UserName;
                }
                else
                {
                    TextTranslatorEx.SetTextTranslator(leaderNameText, aliasKey);
                }
            }

            // In blitz mode the description is a fixed localized key. Otherwise the leader's
            // description key is formatted with its trigger values.
            if(new CardView.IsBlitzMode().Query())
            {
                TextTranslatorEx.SetTextTranslator(descriptionText, "Text/_workbench_user01_3/Canvas/LeaderListScrollItem/Contents/Select/SkillText/F3FB07EB");
            }
            else
            {
                string[] args = LeaderDataRepository.GetLeaderTriggerValue(leaderData.Name).ToArray();
                TextTranslatorEx.SetTextTranslator(descriptionText, leaderData.DescKey, args);
            }
        }

        void SetDeck(DeckInfo deckInfo, bool init)
        {
            deckSelectButtonText.text = deckInfo.GetDisplayName();

            // Init path: an empty card name plays the empty flip immediately, and any other name
            // sets the view with its data and level.
            if (init)
            {
                for (int i = 0; i < cardViewList.Count; i++)
                {
                    CardInfo cardInfo = deckInfo.Cards[i];
                    if (cardInfo.CardName.IsNullOrEmpty())
                    {
                        cardViewList[i].GetCardAnimation().GetFlipEmptySequence(true).Play();
                    }
                    else
                    {
                        cardViewList[i].Set(CardDataRepository.GetCardData(cardInfo.CardName), cardInfo.Level);
                    }
                }
            }
            else
            {
                // Update path: one entry per view, with null CardData for empty names, so that
                // CardAnimationEx can build a single ordered flip sequence.
                List<CardAnimationEx.CardViewData> cardAnimationlist = new List<CardAnimationEx.CardViewData>();
                for (int i = 0; i < cardViewList.Count; i++)
                {
                    CardInfo cardInfo = deckInfo.Cards[i];
                    cardAnimationlist.Add(new CardAnimationEx.CardViewData()
                    {
                        CardView = cardViewList[i],
                        CardData = cardInfo.CardName.IsNullOrEmpty() ? null : CardDataRepository.GetCardData(cardInfo.CardName),
                        Level = cardInfo.Level
                    });
                }

                // A sequence still running from an earlier update is killed by this transform's
                // hash, so two flip sequences never drive the same views.
                ActiveTweenPool.Instance.Kill((transform).GetHashCode(), false);

                var sequence = DOTween.Sequence();
                // The button stays non-interactable from the start of the flips until they
                // complete.
                sequence.OnStart(() => deckSelectButton.interactable = false);
                sequence.Append(CardAnimationEx.GetOrderedSequence(cardAnimationlist));
                sequence.OnComplete(() => deckSelectButton.interactable = true);
                sequence.Play();
                // Registered under the same key, so the next update can kill it.
                ActiveTweenPool.Instance.Add((transform).GetHashCode(), sequence);
            }

            // This runs after Initialize, so it has the final say: share shows only in editor mode
            // and when the cards pass DeckValidHelper for the default deck type.
            shareButton.SetActive(isDeckEidtor && DeckValidHelper.IsValid(deckInfo.Cards, DeckType.Default));
        }

        /// <summary>
        /// This runs synchronously, and onComplete receives the file path before the method
        /// returns. Without a RectTransform it returns at once and onComplete is never called.
        /// </summary>
        void MakeShareDeckImage(Action<string> onComplete)
        {
            RectTransform selfRect = GetComponent<RectTransform>();
            if (selfRect == null)
            {
                return;
            }

            // The render target has the popup rect's size, truncated to int.
            int w = (int)selfRect.rect.width, h = (int)selfRect.rect.height;

            // Active states are saved so that everything hidden for the capture can be restored
            // exactly afterward.
            bool wasTitleActive = titleText.gameObject.activeSelf;
            bool wasBackButtonActive = backButton.gameObject.activeSelf;
            bool wasDeckSelectButtonActive = deckSelectButton.gameObject.activeSelf;
            bool wasShareButtonActive = shareButtonHelper != null &&  shareButtonHelper.gameObject.activeSelf;
            bool wasCaptureGroupActive = captureGroup != null && captureGroup.activeSelf;
            titleText.gameObject.SetActive(false);
            backButton.gameObject.SetActive(false);
            deckSelectButton.gameObject.SetActive(false);
            if (shareButtonHelper != null)
            {
                shareButtonHelper.gameObject.SetActive(false);
            }
            if (captureGroup != null)
            {
                captureGroup.SetActive(true);
                // BroadcastMessage calls Update on the group and its children, so the fitter lays
                // out before the immediate render below.
                captureGroup.GetComponent<AspectRatioFitter>().BroadcastMessage("Update");
            }

            var rt = RenderTexture.GetTemporary(w, h, 0, RenderTextureFormat.ARGB32);
            GraphicRenderTextureHelper.RenderGraphicNow(rt, selfRect);

            // The restore happens right after rendering, so the hidden buttons never stay hidden
            // past this call.
            titleText.gameObject.SetActive(wasTitleActive);
            deckSelectButton.gameObject.SetActive(wasDeckSelectButtonActive);
            backButton.gameObject.SetActive(wasBackButtonActive);
            if (shareButtonHelper != null)
            {
                shareButtonHelper.gameObject.SetActive(wasShareButtonActive);
            }
            if (captureGroup != null)
            {
                captureGroup.SetActive(wasCaptureGroupActive);
            }

            // The output size is fixed to the default screen size, whatever the popup rect is.
            int width = (int)ScreenEx.DEFAULT_SCREEN_SIZE.x;
            int height = (int)ScreenEx.DEFAULT_SCREEN_SIZE.y;
            var t2d = new Texture2D(width, height, TextureFormat.RGB24, false)
            {
                hideFlags = HideFlags.HideAndDontSave
            };

            // ReadPixels reads from the active render texture, which is cleared again right after.
            RenderTexture.active = rt;
            // The crop is centered. For example, with w 1400, h 900 and a 1280 by 720 output, the
            // read rect starts at (60, 90).
            var rect = new Rect((w - width) / 2f, (h - height) / 2f, width, height);
            t2d.ReadPixels(rect, 0, 0, false);
            t2d.Apply(false);
            RenderTexture.active = null;

            RenderTexture.ReleaseTemporary(rt);

            byte[] bytes = t2d.EncodeToJPG();
            string path = Application.temporaryCachePath + "/Share/share_deck.jpg";
            path.AssurePath();
            // The path is fixed, so each share replaces the previous image.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            File.WriteAllBytes(path, bytes);

            // The encoded bytes hold the image, so the texture can be destroyed before the
            // callback.
            t2d.DestroySelf();
            onComplete?.Invoke(path);
        }

        void OnClickChangeDeckSelectButton()
        {
            OpenDeckSelectDropdownPopup message = new OpenDeckSelectDropdownPopup();
            // The dropdown is placed at the button's screen point through the main camera and
            // sized from the button's local rect.
            message.startPosition = Camera.main.WorldToScreenPoint(deckSelectButton.transform.position);
            message.Rect = (deckSelectButton.transform as RectTransform).rect;
            message.Dispatch();
            SoundModule.PlayUISound(UISound.Click, deckSelectButton.gameObject);
        }

        // 스테이지 덱 목록 중 currentIndex 덱을 보여준다 (StageDeckDetailPopup)
        public void Initialize(List<DeckData> deckDataList, int currentIndex, bool isDeckEidtor)
        {
            this.isDeckEidtor = isDeckEidtor;
            shareButton.SetActive(false);
            deckSelectButton.SetActive(false);

            // currentIndex must lie inside deckDataList.
            DeckData deckData = deckDataList[currentIndex];
            SetLeader(deckData.LeaderData.Name, true);
            for (int i = 0; i < cardViewList.Count; i++)
            {
                // Slots past the end of CardDataList, or with a null entry, show the empty flip.
                // CardLevelList is read at the same index only for filled slots.
                CardData cardData = i < deckData.CardDataList.Count ? deckData.CardDataList[i] : null;
                if (cardData == null)
                {
                    cardViewList[i].GetCardAnimation().GetFlipEmptySequence(true).Play();
                }
                else
                {
                    cardViewList[i].Set(cardData, deckData.CardLevelList[i]);
                }
            }
            Open();
        }
    }
}
