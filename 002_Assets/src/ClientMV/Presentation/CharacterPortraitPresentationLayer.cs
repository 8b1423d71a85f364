/*
 * Runs a character portrait presentation for this object. Awake builds a
 * CharacterPortraitPresentation from the inspector parameters and a card asset bundle repository,
 * then starts it. Each enable resets and restarts it, and each disable ends it. While it is
 * running, Update polls it through the swappable updateAction; otherwise updateAction does
 * nothing.
 */
using System;
using ClientMV.AssetBundle;
using ClientMV.AssetBundle.DownloadPresentation;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.Presentation
{
    public class CharacterPortraitPresentationLayer : MonoBehaviour
    {
        [LabelText("캐릭터 연출 설정값")]
        public DownloadPresentationLayerParameter IllustPortraitPresentationParameter;

        [LabelText("배경 연출 설정값")]
        public DownloadPresentationLayerParameter BackgroundPortraitPresentationParameter;

        [LabelText("이펙트 페이드인 시간")]
        public float EffectImageFadeInDuration;

        [LabelText("캐릭터 표시 전 딜레이")]
        public float ShowCharactersWaitingDuration = 1f;

        [LabelText("배경 표시 전 딜레이")]
        public float ShowBackgroundWaitingDuration;

        private ValidAssetBundleRepository validAssetBundleRepository;
        private CharacterPortraitPresentation portraitPresentation;
        /// <summary>
        /// Swapping this delegate spares Update any state check. It must be non-null before the
        /// first Update, which Initialize ensures.
        /// </summary>
        private Action updateAction;

        private void Awake()
        {
            Initialize();
            StartPresentation();
        }

        private void OnEnable()
        {
            // Unity runs Awake before the first OnEnable, so portraitPresentation already exists
            // here. On first activation this resets and starts the presentation right after Awake
            // has started it.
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
            portraitPresentation = new CharacterPortraitPresentation(
                gameObject,
                IllustPortraitPresentationParameter,
                BackgroundPortraitPresentationParameter,
                EffectImageFadeInDuration,
                validAssetBundleRepository
            );
            portraitPresentation.InitializeLogics();
            updateAction = () => { };
        }

        private void InitializeValidCardAssetBundleRepository()
        {
            validAssetBundleRepository = new ValidCardAssetBundleRepository();
        }

        public void StartPresentation()
        {
            // The waiting durations are read on every start, so inspector edits take effect on the
            // next enable.
            portraitPresentation.Start(ShowCharactersWaitingDuration, ShowBackgroundWaitingDuration);
            updateAction = () => portraitPresentation.Poll();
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

        /// <summary>
        /// Inspector button for edit time only; it clears test portrait images under this object.
        /// </summary>
        [DisableInPlayMode]
        [Button("프리팹 Apply 전에 반드시 눌러주세요")]
        private void DestroyEveryExistingPortraitImages()
        {
            // Without includeInactive, components on inactive children are not found and stay
            // uncleared.
            SwappablePortraitTester[] portraitTesters = gameObject.GetComponentsInChildren<SwappablePortraitTester>();
            foreach (SwappablePortraitTester portraitTester in portraitTesters)
            {
                portraitTester.ClearChildren();
            }
        }
    }
}
