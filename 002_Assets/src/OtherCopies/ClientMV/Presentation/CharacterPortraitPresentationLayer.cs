/*
 * Runs a character portrait presentation over the component's lifetime: Awake builds it with a
 * card asset bundle repository and starts it, OnEnable resets and restarts it, and OnDisable ends
 * it. Update calls whatever updateAction holds, which polls the presentation only while it is
 * running and does nothing otherwise.
 */
using System;
using ClientMV.AssetBundle;
using UnityEngine;

namespace ClientMV.Presentation
{
    public partial class CharacterPortraitPresentationLayer : MonoBehaviour
    {
        private void Awake()
        {
            Initialize();

            // For an object that is active at load, Unity calls OnEnable right after Awake, so the
            // presentation is reset and started a second time straight away.
            StartPresentation();
        }

        private void OnEnable()
        {
            portraitPresentation.Reset();

            StartPresentation();
        }

        private void OnDisable()
        {
            EndPresentation();
        }

        private void Update()
        {
            updateAction();
        }

        private void Initialize()
        {
            InitializeValidCardAssetBundleRepository();

            portraitPresentation = new CharacterPortraitPresentation(gameObject, IllustPortraitPresentationParameter, BackgroundPortraitPresentationParameter,
                                                              EffectImageFadeInDuration,
                                                              validAssetBundleRepository);

            portraitPresentation.InitializeLogics();
            // NOTE: DoNothing
            updateAction = () => { };
        }

        void InitializeValidCardAssetBundleRepository()
        {
            validAssetBundleRepository = new ValidCardAssetBundleRepository();
        }

        public void StartPresentation()
        {
            portraitPresentation.Start(ShowCharactersWaitingDuration, ShowBackgroundWaitingDuration);

            // Polling is swapped in only after Start, so Poll does not run before the presentation
            // has begun or after EndPresentation.
            updateAction = () =>
            {
                portraitPresentation.Poll();
            };
        }

        public void EndPresentation()
        {
            portraitPresentation.End();

            updateAction = DoNothingAction();
        }

        private Action DoNothingAction()
        {
            return () => { };
        }
    }
}
