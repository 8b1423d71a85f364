/*
 * Owns one speech bubble on its own canvas and drives it from messages. Show messages set the
 * bubble's position, scale and tail end, and take the bubble type either from the message or by
 * parsing the text. The bubble then speaks with or without a tail, and finally the message's
 * ExtraAction runs on the holder. The screen-space variant derives both the bubble position and
 * the tail end from the speaker's position, and unregistering destroys the bubble and its canvas.
 */
using Melvezo;
using UnityEngine;
using ClientMV.Cutscene;

namespace ClientMV.DuelScene
{
    public class AllOutAttackSpeechBubblePlayer : AllOutAttackSubModule
    {
        public AllOutAttackSpeechBubblePlayer(Transform parentForFallback) : base()
        {
            this.parentForFallback = parentForFallback;
            speechBubbleCanvas = new AllOutAttackSpeechBubbleCanvas(this.parentForFallback);
            // The canvas is built first because the bubble is parented under its RectTransform at
            // construction.
            speechBubble = new AllOutAttackSpeechBubble(speechBubbleCanvas.RectTransform.transform);
        }

        Transform parentForFallback;

        AllOutAttackSpeechBubbleCanvas speechBubbleCanvas;
        AllOutAttackSpeechBubble speechBubble;

        protected override void OnUnregistering()
        {
            // Runs from UnregisterSelf just before the module leaves GameSystem; the bubble is
            // destroyed first, then the canvas it sits under.
            speechBubble.DestroySelf();
            speechBubbleCanvas.DestroySelf();
        }

        [Handler]
        private void OnMessage(AllOutAttackShowSpeechBubbleMessage msg)
        {
            SpeechBubbleType bubbleType = msg.Description.UseAutomaticSpeechBubbleType ?
                GetSpeechBubbleType(msg.Description.SpeechContents) :
                msg.Description.SpeechBubbleType;

            ShowSpeechBubble(msg.SpeechBubblePosition,
                msg.SpeechBubbleScale,
                msg.TailEndPointInWorldSpace,
                bubbleType,
                msg.Description.SpeakerName,
                msg.Description.SpeechContents,
                msg.Description.DurationPerLetter,
                msg.Description.IsSpeakingWithoutTail,
                msg.ExtraAction);
        }

        [Handler]
        private void OnMessage(AllOutAttackCloseSpeechBubbleMessage msg)
        {
            CloseSpeech(msg.IsImmediateClose);
        }

        [Handler]
        private void OnMessage(AllOutAttackShowScreenSpaceAutoPositioningSpeechBubbleMessage msg)
        {
            SpeechBubbleType bubbleType = msg.Description.UseAutomaticSpeechBubbleType ? 
                GetSpeechBubbleType(msg.Description.SpeechContents) :
                msg.Description.SpeechBubbleType;

            // The speaker position is taken in the local space of the canvas RectTransform and
            // converted to a world point for the tail end.
            Vector3 canvasPoint = speechBubbleCanvas.RectTransform.TransformPoint(msg.SpeakerPositionInScreenSpace);

            var offset = msg.UseDefaultSpeechBubbleOffset ?
                Data.DB.PresentationDataRepository.Data.Common.SpeechBubbleOffset :
                msg.SpeechBubbleOffset;

            ShowSpeechBubble(AutoPosedSpeechBubblePosition(msg.SpeakerPositionInScreenSpace, offset),
                msg.SpeechBubbleScale,
                canvasPoint,
                bubbleType,
                msg.Description.SpeakerName,
                msg.Description.SpeechContents,
                msg.Description.DurationPerLetter,
                msg.Description.IsSpeakingWithoutTail,
                msg.ExtraAction);
        }

        /// <summary>
        /// Moves the bubble from the speaker toward the origin on each axis by the offset. For
        /// speaker (200, -300) with offset (50, 80), the signs are (1, -1), the direction is (-1,
        /// 1) and the result is (150, -220). Mathf.Sign returns 1 for zero, so a speaker at x = 0
        /// is pushed to negative x.
        /// </summary>
        private Vector2 AutoPosedSpeechBubblePosition(Vector2 speakerPosition, Vector2 offset)
        {
            var directionToScreenCenter = -new Vector2(Mathf.Sign(speakerPosition.x), Mathf.Sign(speakerPosition.y));
            return speakerPosition + Vector2.Scale(directionToScreenCenter, offset);
        }

        private void ShowSpeechBubble
            (Vector3 position,
            Vector2 scale,
            Vector3 tailEndPointInWorldSpace,
            SpeechBubbleType bubbleType,
            string speechContents,
            float durationPerLetter,
            bool isSpeakingWithoutTail,
            System.Action<RectTransform> extraAction)
        {
            // Passes an empty speaker name to the full overload.
            ShowSpeechBubble(position, scale, tailEndPointInWorldSpace, bubbleType, string.Empty, speechContents, durationPerLetter, isSpeakingWithoutTail, extraAction);
        }

        private void ShowSpeechBubble
            (Vector3 position,
            Vector2 scale,
            Vector3 tailEndPointInWorldSpace,
            SpeechBubbleType bubbleType,
            string speakerName,
            string speechContents,
            float durationPerLetter,
            bool isSpeakingWithoutTail,
            System.Action<RectTransform> extraAction)
        {
            // Position and scale are set before speaking because SpeakWithTail and
            // SpeakWithoutTail copy these fields onto the holder as they start.
            speechBubble.Position = position;
            speechBubble.Scale = scale;
            speechBubble.TailEndPointInWorldPosition = tailEndPointInWorldSpace;
            speechBubble.SetSpeech(bubbleType, speakerName, speechContents, durationPerLetter);

            if (isSpeakingWithoutTail == true)
            {
                speechBubble.SpeakWithoutTail();
            }
            else
            {
                speechBubble.SpeakWithTail();
            }
            // Runs after speaking, so changes the ExtraAction makes to the holder RectTransform
            // are not overwritten by that transform sync.
            speechBubble.ModifyHolder(extraAction);
        }

        private void CloseSpeech(bool isImmediateClose = false)
        {
            if (isImmediateClose)
            {
                speechBubble.CloseSpeechImmediately();
            }
            else
            {
                speechBubble.CloseSpeech();
            }
        }

        /// <summary>
        /// 말풍선 대사에서 말풍선 형태를 자동적으로 얻음. 태그 기반 결과를 반환 (<size=8:2.5>... 태그가 제거된 텍스트는 반환하지 않으므로 이 함수 호출전에 텍스트 트리밍 진행해야함)
        /// </summary>
        /// <param name="speechContents"></param>
        /// <returns></returns>
        ClientMV.Cutscene.SpeechBubbleType GetSpeechBubbleType(string speechContents)
        {
            ClientMV.Cutscene.SpeechBubbleType bubbleType;
            float durationPerLetter;
            // The ref only changes this method's copy of the string, so the caller's text is left
            // as it was and the parsed duration goes unused; only the type is returned.
            SpeechBubble.ParseAndTrimOption(ref speechContents, out bubbleType, out durationPerLetter);
            return bubbleType;
        }
    }
}
