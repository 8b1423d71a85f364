/*
 * Opens and closes a leader's speech bubble by dispatching messages, and plays the matching voice
 * line. Opening picks one of two message types. The leader named in the switch gets a bubble at a
 * fixed position with its tail pointed at the face in world space. Every other leader gets a
 * bubble placed automatically from the face's scaled screen position plus a configured offset.
 * Both kinds carry the configured bubble scale and an extra action that slowly pushes the bubble
 * outward and enlarges it. Closing dispatches a close message without referring to any bubble.
 */
using DG.Tweening;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    class AllOutAttackLeaderFocusSpeechBubble
    {
        public AllOutAttackLeaderFocusSpeechBubble(RectTransform leaderImageRectTransform, string leaderName, AllOutAttackCharacterVoiceSpeech leaderSpeech, bool isMyLeaders, float durationPerLetter)
        {
            this.leaderImageRectTransform = leaderImageRectTransform;
            this.leaderName = leaderName;
            this.leaderSpeech = leaderSpeech;
            this.isMyLeaders = isMyLeaders;
            this.durationPerLetter = durationPerLetter;
        }

        public void PopupSpeechBubbleAndPlayVoice()
        {
            // This matches the exact leader name string; any other name uses auto-positioning.
            switch (leaderName)
            {
                case "SpiderManPeterParker":
                    // The Vector3 becomes the Vector2 parameter, so z is dropped.
                    PopupSpeechBubbleOn(new Vector3(50, 260, 0));
                    break;
                default:
                    PopupAutoPositioningSpeechBubble();
                    break;
            }

            PlayVoice();
        }
        
        public void CloseSpeechBubble()
        {
            var message = new AllOutAttackCloseSpeechBubbleMessage();
            message.Dispatch();
        }

        private void PopupSpeechBubbleOn(Vector2 speechBubblePosition)
        {
            // The face position is computed for this leader on this rect and supplies the tail end
            // point in world space.
            var facePosition = new FacePositionOfRectTransform(leaderImageRectTransform, leaderName);
            var message = new AllOutAttackShowSpeechBubbleMessage()
            {
                SpeechBubblePosition = speechBubblePosition,
                SpeechBubbleScale = SpeechBubbleScale(),
                TailEndPointInWorldSpace = facePosition.FacePositionInWorldSpace,
                Description = new AllOutAttackShowSpeechBubbleDescription()
                {
                    SpeakerName = leaderName,
                    UseAutomaticSpeechBubbleType = true,
                    SpeechContents = leaderSpeech.SpeechContents,
                    DurationPerLetter = durationPerLetter
                },
                ExtraAction = ScalingSpeechBubbleAction()
            };
            message.Dispatch();
        }

        private void PopupAutoPositioningSpeechBubble()
        {
            var facePosition = new FacePositionOfRectTransform(leaderImageRectTransform, leaderName);
            // The speaker position is given in scaled screen space, and SpeechBubbleOffset is
            // applied on top of it.
            var message = new AllOutAttackShowScreenSpaceAutoPositioningSpeechBubbleMessage
            {
                SpeakerPositionInScreenSpace = facePosition.FacePositionInScaledScreenSpace,
                SpeechBubbleScale = SpeechBubbleScale(),
                SpeechBubbleOffset = SpeechBubbleOffset(),
                Description = new AllOutAttackShowSpeechBubbleDescription()
                {
                    SpeakerName = leaderName,
                    UseAutomaticSpeechBubbleType = true,
                    SpeechContents = leaderSpeech.SpeechContents,
                    DurationPerLetter = durationPerLetter
                },
                ExtraAction = ScalingSpeechBubbleAction()
            };
            message.Dispatch();
        }
        
        private void PlayVoice()
        {
            // A sound index of -1 or below means the speech has no voice line.
            if (leaderSpeech.SoundIndex > -1)
            {
                VoiceHelper.PlayVoice(leaderName, leaderSpeech.VoiceType, leaderSpeech.SoundIndex);
            }
        }
        
        /// <summary>
        /// The returned action gets the bubble's RectTransform. Over leaderSpeech.SpeechDuration it
        /// moves the bubble 10 units further along the direction from its local origin and scales
        /// it to 1.1 times the configured scale. For example, a bubble at (30,40) heads to (36,48),
        /// and scale 1.5 grows to 1.65. At the origin the direction is zero, so it only scales.
        /// </summary>
        private System.Action<RectTransform> ScalingSpeechBubbleAction()
        {
            return (rectTr) =>
            {
                var position = rectTr.localPosition;
                var posDir = position.normalized;

                const float toScaleRatio = 1.1f;
                const float toPositionOffset = 10f;

                rectTr.DOLocalMove(rectTr.localPosition + posDir * toPositionOffset, leaderSpeech.SpeechDuration)
                    .SetEase(Ease.OutQuad);                
                rectTr.DOScale(SpeechBubbleScale() * toScaleRatio, leaderSpeech.SpeechDuration)
                    .SetEase(Ease.OutQuad);
            };
        }
        
        private Vector2 SpeechBubbleScale()
        {
            // The configured value is read for this side, defaults to 1.5, and is used for both x
            // and y.
            var scale = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.LeaderFocusSpeechBubbleScale, isMyLeaders).GetFloat(1.5f);
            return new Vector2(scale, scale);
        }
        
        private Vector2 SpeechBubbleOffset()
        {
            // Each axis defaults to 100 when not configured.
            var speechOffsetX = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.LeaderFocusSpeechBubbleOffsetX, isMyLeaders).GetFloat(100);
            var speechOffsetY = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.LeaderFocusSpeechBubbleOffsetY, isMyLeaders).GetFloat(100);
            
            return new Vector2(speechOffsetX, speechOffsetY);
        }

        private readonly RectTransform leaderImageRectTransform;
        private readonly string leaderName;
        private readonly AllOutAttackCharacterVoiceSpeech leaderSpeech;
        private readonly bool isMyLeaders;
        private readonly float durationPerLetter;
        private readonly AllOutAttackSequenceDataGetter sequenceDataGetter = new AllOutAttackSequenceDataGetter();
    }
}
