/*
 * Handles card level-up requests in the deck editor and the shop. OnRegistered finds the overlay
 * and camera for the current state and instantiates a hidden level-up root. OnRequestCardLevelUp
 * asks CardModule to level the card and replies with the result. On success the overlay fades to
 * black, the main scene is hidden, and a CardLevelUpPresentationModule, registered on first use,
 * plays the presentation. Its completion callback shows the scene again, fades the overlay out,
 * runs OnLevelUpCompleteAction and restores the saved playlist; the presentation module is
 * unregistered together with this module.
 */
using ZenviRen.Data.DB;
using ZenviRen.Sound;
using DG.Tweening;
using Melvezo;
using System;
using UnityEngine;
using UnityEngine.UI;
using ZenviRen.Presentation;

namespace ZenviRen.UI.DeckEditor
{
    public class CardLevelUpModule : Module
    {
        /// <summary>
        /// Carries the card name and its level before the upgrade; the reply fields report success
        /// and the level after.
        /// </summary>
        public class RequestCardLevelUp : RequestBase
        {
            public string CardName;
            public int BeforeLevel;

            [Reply]
            public bool IsSuccess;
            
            [Reply]
            public int AfterLevel;
        }

        #region fields

        [SceneObject("Root")]
        GameObject root;

        Image overlayImage;
        GameObject gameCamera;
        GameObject levelUpRoot;

        /// <summary>
        /// Invoked once per presentation, after the main scene is shown again.
        /// </summary>
        public Action OnLevelUpCompleteAction;

        CardLevelUpPresentationModule cardLevelUpPresentationModule;

        #endregion

        #region module

        public override void OnRegistered()
        {
            LanvaRel stateModule = GameSystem.FindModule<LanvaRel>();
            // Only DeckEditor preloads effects; DeckEditor and Shop use the same overlay path but
            // different cameras.
            if (stateModule.CurrentState == LanvaRel.State.DeckEditor)
            {
                // Load root's sub objects
                overlayImage = root.transform.FindChildByPath<Image>("UI Canvas/GlowOverlay");
                gameCamera = root.transform.FindChildByPath<Transform>("GameCamera").gameObject;

                // Preload Effect { DeckEditor } Scene
                EffectPreload.Preload(EffectPreload.Source.Scene, "DeckEditor");
            }
            else if (stateModule.CurrentState == LanvaRel.State.Shop)
            {
                // Load root's sub objects
                overlayImage = root.transform.FindChildByPath<Image>("UI Canvas/GlowOverlay");
                gameCamera = root.transform.FindChildByPath<Transform>("ShopCamera").gameObject;
            }

            // Load level-up root object
            GameObject cardLevelUpRootPrefab = IxmeZa.BundleResources.Load<GameObject>("Prefabs/CutScene/CardUpGrade/CardUpGrade_ver2");
            // Created once per registration and reused for every level-up, switched active around
            // each presentation.
            levelUpRoot = Instantiate<GameObject>(cardLevelUpRootPrefab);
            levelUpRoot.transform.name = "CardUpGrade_ver2";
            levelUpRoot.SetActive(false);

            // Disable camera to remove effect
            gameCamera.SetActive(false);
            gameCamera.SetActive(true);
        }

        #endregion

        #region handler

        public override void OnUnregistering()
        {
            // Unregisters the presentation module only if LoadLevelUp registered one.
            var clm = Melvezo.GameSystem.FindModule<CardLevelUpPresentationModule>();
            if(clm != null)
            {
                Melvezo.GameSystem.UnregisterModule<CardLevelUpPresentationModule>();
            }
        }

        [RequestHandler]
        void OnRequestCardLevelUp(RequestCardLevelUp msg)
        {
            // Captured before the asynchronous call so the failure reply can echo it as
            // AfterLevel.
            var beforeLevel = msg.BeforeLevel;

            var testingModule = GameSystem.FindModule<TestingModule>();

            var cardModule = GameSystem.FindModule<CardModule>();
            cardModule.LevelUp(msg.CardName,
                () =>
                {
                    // The new level is read back from CardModule after the server succeeds, not
                    // computed from beforeLevel.
                    var afterLevel = cardModule.GetCard(msg.CardName).level;
                    OnShowLevelUp(msg.CardName, beforeLevel, afterLevel);

                    var updateGoldMessage = new DeckEditorMessage.UpdateGold();
                    // Gold for the deck editor display is taken from TestingModule.
                    updateGoldMessage.Gold = testingModule.Gold;
                    updateGoldMessage.Dispatch();

                    // The reply goes out as soon as the fade starts, before the presentation
                    // finishes.
                    msg.IsSuccess = true;
                    msg.AfterLevel = afterLevel;
                    msg.Reply();
                },
                () =>
                {
                    Debug.Log("Level up has been failed by server");
                    msg.IsSuccess = false;
                    // On failure no presentation runs and AfterLevel equals the level that was
                    // sent.
                    msg.AfterLevel = beforeLevel;
                    msg.Reply();
                }
            );
        }

        #endregion

        #region utils

        void OnShowLevelUp(string cardName, int beforeLevel, int afterLevel)
        {
            // Fades the overlay from clear to opaque black over 0.5 s, linearly, and loads the
            // presentation only once it is fully black.
            overlayImage.color = new Color(0, 0, 0, 0);
            overlayImage.DOColor(new Color(0, 0, 0, 1), 0.5f)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    LoadLevelUp(cardName, beforeLevel, afterLevel);
                } );
        }

        #endregion

        void LoadLevelUp(string cardName, int beforeLevel, int afterLevel)
        {
            // Save playlist
            SoundModule soundModule = GameSystem.FindModule<SoundModule>();
            // Saved here and resumed in the completion callback, so the scene's playlist continues
            // after the presentation.
            soundModule.SaveCurrentPlaylist();

            // Hide main game objects
            gameCamera.GetRoot().SetActive(false);

            // Show level-up objects
            levelUpRoot.SetActive(true);
            // Reuses an already registered presentation module and registers one only on the first
            // level-up.
            cardLevelUpPresentationModule = Melvezo.GameSystem.FindModule<CardLevelUpPresentationModule>();
            if(cardLevelUpPresentationModule == null)
            {
                Melvezo.GameSystem.RegisterModule(new CardLevelUpPresentationModule());
                cardLevelUpPresentationModule = Melvezo.GameSystem.FindModule<CardLevelUpPresentationModule>();
            }
            // Assignment replaces any earlier callback, so only the latest level-up's cleanup
            // runs.
            cardLevelUpPresentationModule.OnLevelUpComplete = () =>
            {
                // Hide level-up objects
                levelUpRoot.SetActive(false);

                // Show main game objects
                gameCamera.GetRoot().SetActive(true);
                // Starts fully black and fades back to clear over 0.5 s, the reverse of
                // OnShowLevelUp.
                overlayImage.color = new Color(0, 0, 0, 1);
                overlayImage.DOColor(new Color(0, 0, 0, 0), 0.5f);

                OnLevelUpCompleteAction?.Invoke();

                // Resume playlist
                soundModule.ReturnToSavedPlaylist();
                // Clearing the saved playlist after resuming it means the next save starts fresh.
                soundModule.ResetSavedPlaylist();
            };
            cardLevelUpPresentationModule.StartPresentation(cardName, beforeLevel, afterLevel);
        }
    }
}
