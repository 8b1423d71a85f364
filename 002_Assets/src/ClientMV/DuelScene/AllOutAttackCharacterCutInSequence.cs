/*
 * Plays the all-out-attack character cut-in for one character. The constructor spawns the ally or
 * enemy timeline prefab under spawnLayer and fills it with the character's background and
 * character sprites. It then pauses the prefab and records its time scale. Play resumes the
 * timeline and, when there is a finish sentence, schedules calls that show and close the speech
 * bubble and switch slow motion on and off. The bubble is shown by a message anchored at the face
 * position of the main character image.
 */
using ClientMV.Presentation;
using IxmeZa;
using System;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.CommonTools;
using static ClientMV.Data.DB;
using ClientMV.AssetBundle;
using ClientMV.Data;
using Melvezo;
using DG.Tweening;

namespace ClientMV.DuelScene
{
    public class AllOutAttackCharacterCutInSequence
    {
        private AllOutAttackCharacterCutInParameter cutInParams;
        private Vector2 speechBubbleScale;
        private Vector2 speechBubbleOffset;
        private bool isAttackerMyLeader;

        private PlayableDirectorHelper characterCutInTimeline;
        private Image backgroundImage;
        private Image mainCharacterImage;
        private Image[] characterImages;

        /// <summary>
        /// The timeline's time scale when spawned; it is restored when slow motion ends.
        /// </summary>
        private float preservedTimeScale;

        public AllOutAttackCharacterCutInSequence(Transform spawnLayer, AllOutAttackCharacterCutInParameter cutInParams, Vector2 speechBubbleScale, Vector2 speechBubbleOffset, bool isAttackerMyLeader)
        {
            this.cutInParams = cutInParams;
            this.speechBubbleScale = speechBubbleScale;
            this.speechBubbleOffset = speechBubbleOffset;
            this.isAttackerMyLeader = isAttackerMyLeader;

            characterCutInTimeline = DirectorTool.PlayOnce(CharacterCutInPrefabPath(), spawnLayer, null, null, true);
            InitializeBackgroundImage();
            InitializeCharacterImages();

            // Paused right after spawning, so nothing plays until Play, which is also when the
            // delayed calls are scheduled.
            characterCutInTimeline.Pause();

            preservedTimeScale = characterCutInTimeline.TimeScale;
        }

        public void Play()
        {
            characterCutInTimeline.Play();
            PlaySpeechBubble();
        }

        private string CharacterCutInPrefabPath()
        {
            return isAttackerMyLeader ? DB.AllOutAttackSequenceDataRepository.GetData(AllOutAttackSequencePrefabType.CharacterCutIn).AllyPrefabData.PrefabPath : 
                DB.AllOutAttackSequenceDataRepository.GetData(AllOutAttackSequencePrefabType.CharacterCutIn).EnemyPrefabData.PrefabPath;
        }

        private void InitializeBackgroundImage()
        {
            backgroundImage = characterCutInTimeline.gameObject.FindChildByName<Image>("BackImage");
            backgroundImage.sprite = AssetBundleManager.LoadCardAsset<Sprite>(cutInParams.CharacterName, "bg");
        }

        private void InitializeCharacterImages()
        {
            var characterGroup = characterCutInTimeline.gameObject.FindChildByName("Character");
            // Every active Image under the Character object, including one on that object itself,
            // gets the sprite.
            characterImages = characterGroup.GetComponentsInChildren<Image>();

            var characterSprite = AssetBundleManager.LoadCardAsset<Sprite>(cutInParams.CharacterName, "character");
            foreach(Image img in characterImages)
            {
                img.sprite = characterSprite;
                img.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);
            }

            // Found separately because the bubble's face position is taken from this image's rect.
            mainCharacterImage = characterCutInTimeline.gameObject.FindChildByName("Character_Main").GetComponent<Image>();
        }

        private void PlaySpeechBubble()
        {
            // Returning here also skips the slow-motion calls, so a cut-in with no sentence plays
            // at normal speed throughout.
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
            // The show, close, slow-motion start and slow-motion end times are independent delays
            // counted from Play.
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
            // The face position is worked out from the main image's rect and the character name,
            // then used as the bubble's screen anchor.
            FacePositionOfRectTransform characterRectTransformToOverlap = new FacePositionOfRectTransform(mainCharacterImage.rectTransform, cutInParams.CharacterName);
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

            // Voice plays alongside the bubble only when UseVoice is set.
            if(cutInParams.UseVoice)
                cutInParams.VoiceSpeech.PlayVoice();
        }

        private Action<RectTransform> SpeechBubbleScalingAciton()
        {
            return rectTr =>
            {
                // The bubble animates for the whole slow-motion span. Example: start 0.5 and end
                // 1.5 give 1 second.
                float speechDuration = cutInParams.SlomoParameter.SlomoEndTime - cutInParams.SlomoParameter.SlomoStartTime;
                Vector3 moveFirstDirection = rectTr.localPosition.normalized;
                // Moves 15 units toward the parent's origin. At (30, 40, 0) the direction is (0.6,
                // 0.8, 0) and the target is (21, 28, 0). At the origin the direction is zero and
                // the bubble stays put.
                rectTr.DOLocalMove(rectTr.localPosition - moveFirstDirection * 15, speechDuration);
                // Shrinks to 95 percent of the scale sent with the message.
                rectTr.DOScale(speechBubbleScale * 0.95f, speechDuration);
            };
        }

        private void CloseSpeechBubble()
        {
            new AllOutAttackCloseSpeechBubbleMessage().Dispatch();
        }
    }
}
