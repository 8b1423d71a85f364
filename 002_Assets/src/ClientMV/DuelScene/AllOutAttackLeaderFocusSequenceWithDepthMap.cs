/*
 * Runs one leader focus cut with a depth-map portrait and an optional timed speech. The
 * constructor copies values out of the parameter and loads the leader's presentation data to get a
 * scale. It then builds the cut, hidden, plus a speech bubble anchored to the portrait's rect.
 * PlayAndDestroySelf resets the portrait materials, shows the cut, and hooks a "ShowSpeechBubble"
 * action into the timeline before playing it. When the timeline fires that action and speech
 * exists, the timeline is slowed for speechDuration while the bubble and voice run, then its
 * previous time scale is restored. The cut is destroyed when the timeline completes.
 */
using ClientMV.Data;
using DG.Tweening;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class AllOutAttackLeaderFocusSequenceWithDepthMap
    {
        public AllOutAttackLeaderFocusSequenceWithDepthMap(Transform spawnLayer, bool isMyLeaders, AllOutAttackLeaderFocusWithDepthMapParameter parameter)
        {
            this.spawnLayer = spawnLayer;
            this.isMyLeaders = isMyLeaders;
            leaderName = parameter.LeaderName;
            durationPerLetter = parameter.DurationPerLetter;
            leaderSpeech = parameter.LeaderSpeech;
            speechDuration = parameter.SpeechDuration;
            slomoTimeScale = parameter.SlomoParameter.SlomoTimeScale;
            
            Initialize();

            // The cut stays hidden until PlayAndDestroySelf shows it.
            leaderFocusCutWithDepthMap.Hide();
        }
        
        private void Initialize()  
        {
            // This must come first, because CustomScale reads the presentation data it loads.
            LoadData();

            leaderFocusCutWithDepthMap = new AllOutAttackLeaderFocusCutWithDepthMap(spawnLayer, leaderName, isMyLeaders, CustomScale());
            // The bubble is anchored to the portrait's rect, so it needs the cut to exist first.
            speechBubble = new AllOutAttackLeaderFocusSpeechBubble(leaderFocusCutWithDepthMap.LeaderPortraitRectTransform, leaderName, leaderSpeech, isMyLeaders, durationPerLetter);
        }
        
        public void PlayAndDestroySelf()
        {
            // The speech duration is passed to the material reset before the cut becomes visible.
            leaderFocusCutWithDepthMap.LeaderPortrait.ResetMaterialsForBattlelineFade(speechDuration);
            leaderFocusCutWithDepthMap.Show();
            PlayTimeline();
        }

        private void LoadData()
        {
            var cardPresentationData = CardDataRepository.GetCardPresentationData(leaderName);
            leaderPresentationData = cardPresentationData.LeaderPresentationData;
        }

        /// <summary>
        /// This returns 1.0 when the leader has no presentation data. Otherwise it reads the
        /// "BattleLineLeaderScale" timing entry, passing 1 as the fallback.
        /// </summary>
        private float CustomScale()
        {
            if (leaderPresentationData == null)
                return 1.0f;
            return leaderPresentationData.TryGetEffectTiming("BattleLineLeaderScale", 1f);
        }
        
        private void PlayTimeline()
        {
            // The action is registered before Play so the timeline can find it by this key. The
            // indexer overwrites any earlier entry, and the duration argument is ignored.
            leaderFocusCutWithDepthMap.AllOutStartPresentationTimeline.ActionPool["ShowSpeechBubble"] = (float duration) =>
            {
                OnShowSpeechBubble();
            };
            leaderFocusCutWithDepthMap.PlayTimeline();
            // This destroys the cut's container once the timeline finishes.
            leaderFocusCutWithDepthMap.AllOutStartPresentationTimeline.AddOnComplete(DestroySelf);
        }
        
        private void OnShowSpeechBubble()
        {
            // Without speech, the timeline keeps its normal speed and no bubble or voice appears.
            if (leaderSpeech.HasSpeech())
            {
                // The wait is measured by a separate DOTween sequence, not by timeline time, so
                // slowing the timeline does not stretch it.
                DOTween.Sequence()
                    .AppendCallbackFix(StartSpeech)
                    .AppendIntervalFix(speechDuration)
                    .AppendCallbackFix(EndSpeech);
            }
        }

        private void StartSpeech()
        {
            // The current scale is saved before slowing down, so EndSpeech restores whatever scale
            // was active rather than assuming 1.
            preservedTimelineTimeScale = leaderFocusCutWithDepthMap.AllOutStartPresentationTimeline.TimeScale;
            
            leaderFocusCutWithDepthMap.AllOutStartPresentationTimeline.SetTimeScale(slomoTimeScale);
            speechBubble.PopupSpeechBubbleAndPlayVoice();
        }

        private void EndSpeech()
        {
            speechBubble.CloseSpeechBubble();
            // This restores the scale saved in StartSpeech; EndSpeech must not run before
            // StartSpeech or it restores the default 0.
            leaderFocusCutWithDepthMap.AllOutStartPresentationTimeline.SetTimeScale(preservedTimelineTimeScale);
        }
        
        private void DestroySelf()
        {
            leaderFocusCutWithDepthMap.DestroySelf();
        }

        private Transform spawnLayer;
        private string leaderName;
        private bool isMyLeaders;
        private AllOutAttackCharacterVoiceSpeech leaderSpeech;
        private float speechDuration;
        private float durationPerLetter;
        private float slomoTimeScale;
        private float preservedTimelineTimeScale;
        private AllOutAttackLeaderFocusSpeechBubble speechBubble;
        private LeaderPresentationData leaderPresentationData;
        private AllOutAttackLeaderFocusCutWithDepthMap leaderFocusCutWithDepthMap;
        private AllOutAttackSequenceDataGetter sequenceDataGetter = new AllOutAttackSequenceDataGetter();
    }
}
