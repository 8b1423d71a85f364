/*
 * Runs the same cut-in flow as the sprite-only sequence, but for the depth-map prefab. The
 * constructor spawns the prefab that AllOutAttackSequenceDataGetter picks for ally or enemy,
 * pauses it and keeps its time scale. It then asks the AllOutAttackCharacterCutInSetter on the
 * prefab to build the depth mesh and sprites. Play resumes the prefab and schedules the bubble and
 * slow-motion calls, with the face anchor taken from the setter's base rect.
 */
using ClientMV.CommonTools;
using ClientMV.Data;
using ClientMV.Presentation;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using System;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class AllOutAttackCharacterCutInSequenceWithDepthMap
    {
        private AllOutAttackCharacterCutInWithDepthMapParameter cutInParams;
        private Vector2 speechBubbleScale;
        private Vector2 speechBubbleOffset;
        private bool isAttackerMyLeader;

        private PlayableDirectorHelper characterCutInTimeline;

        private float preservedTimeScale;

        private AllOutAttackSequenceDataGetter sequenceDataGetter = new AllOutAttackSequenceDataGetter();

        private AllOutAttackCharacterCutInSetter cutInSetter;

        public AllOutAttackCharacterCutInSequenceWithDepthMap(Transform spawnLayer, AllOutAttackCharacterCutInWithDepthMapParameter cutInParams, Vector2 speechBubbleScale, Vector2 speechBubbleOffset, bool isAttackerMyLeader)
        {
            this.cutInParams = cutInParams;
            this.speechBubbleScale = speechBubbleScale;
            this.speechBubbleOffset = speechBubbleOffset;
            this.isAttackerMyLeader = isAttackerMyLeader;

            characterCutInTimeline = DirectorTool.PlayOnce(sequenceDataGetter.GetPrefabPath(AllOutAttackSequencePrefabType.CharacterCutInWithDepthMap, isAttackerMyLeader), spawnLayer, null, null, true);

            // Paused before the setter runs, so the prefab stays still until Play while its art is
            // filled in.
            characterCutInTimeline.Pause();

            preservedTimeScale = characterCutInTimeline.TimeScale;

            // GetComponent returns null when the timeline's object has no
            // AllOutAttackCharacterCutInSetter, and the next line then fails.
            cutInSetter = characterCutInTimeline.GetComponent<AllOutAttackCharacterCutInSetter>();

            cutInSetter.SetCharacterCutIn(cutInParams.CharacterName);
        }

        public void Play()
        {
            characterCutInTimeline.Play();
            PlaySpeechBubble();
        }

        private void PlaySpeechBubble()
        {
            // No sentence means no slow motion either, because those calls are scheduled after
            // this return.
            if(NothingToSpeak()) return;

            DOVirtualEx.DelayedCallFix(cutInParams.ShowSpeechBubbleTime, () =>
            {
                ShowSpeechBubble();
            });

            DOVirtualEx.DelayedCallFix(cutInParams.CloseSpeechBubbleTime, () =>
            {
                CloseSpeechBubble();
            });

            AllOutAttackSlomoParameter slomoParameter = cutInParams.SlomoParameter;
            // Slow motion switches to SlomoTimeScale at SlomoStartTime and back to the recorded
            // scale at SlomoEndTime, both counted from Play.
            DOVirtualEx.DelayedCallFix(slomoParameter.SlomoStartTime, () =>
            {
                characterCutInTimeline.SetTimeScale(cutInParams.SlomoParameter.SlomoTimeScale);
            });

            DOVirtualEx.DelayedCallFix(cutInParams.SlomoParameter.SlomoEndTime, () =>
            {
                characterCutInTimeline.SetTimeScale(preservedTimeScale);
            });
        }

        private bool NothingToSpeak()
        {
            return cutInParams.FinishSentence.IsNullOrEmpty();
        }

        private void ShowSpeechBubble()
        {
            // The face position comes from the setter's base rect rather than from a character
            // image.
            FacePositionOfRectTransform characterRectTransformToOverlap = new FacePositionOfRectTransform(cutInSetter.BaseRectTransform, cutInParams.CharacterName);
            new AllOutAttackShowScreenSpaceAutoPositioningSpeechBubbleMessage()
            {
                SpeakerPositionInScreenSpace = (Vector2)characterRectTransformToOverlap.FacePositionInScaledScreenSpace,
                SpeechBubbleScale = this.speechBubbleScale,
                SpeechBubbleOffset = speechBubbleOffset,
                Description = new AllOutAttackShowSpeechBubbleDescription()
                {
                    SpeakerName = cutInParams.CharacterName,
                    SpeechContents = cutInParams.FinishSentence,
                    UseAutomaticSpeechBubbleType = true,
                    DurationPerLetter = cutInParams.DurationPerCharacter
                },
                ExtraAction = SpeechBubbleScalingAciton()
            }.Dispatch();
        }

        private Action<RectTransform> SpeechBubbleScalingAciton()
        {
            return rectTr =>
            {
                // The animation lasts the slow-motion span; start 0.4 and end 1.2 give 0.8
                // seconds.
                float speechDuration = cutInParams.SlomoParameter.SlomoEndTime - cutInParams.SlomoParameter.SlomoStartTime;
                Vector3 moveFirstDirection = rectTr.localPosition.normalized;
                // Pulls the bubble 15 units toward its parent's origin, so one at (0, 20, 0) ends
                // at (0, 5, 0).
                rectTr.DOLocalMove(rectTr.localPosition - moveFirstDirection * 15, speechDuration);
                // Ends at 95 percent of the scale the message was sent with.
                rectTr.DOScale(speechBubbleScale * 0.95f, speechDuration);
            };
        }

        private void CloseSpeechBubble()
        {
            new AllOutAttackCloseSpeechBubbleMessage().Dispatch();
        }
    }
}
