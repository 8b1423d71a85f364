/*
 * Timeline behaviour and clip asset that fire sound groups. When the clip's playable is created,
 * the asset builds a SoundPlayable from its template, initializes it with the owner object, and
 * asks the sound module to load the Timeline-type groups ahead of play. During playback, the first
 * frame the behaviour processes while Active dispatches one PlayTimelineSound message per
 * configured entry. It then clears Active so the same clip does not send them again.
 */
using System.Collections.Generic;
using ClientMV.Timeline;
using Melvezo;
using UnityEngine;
using UnityEngine.Playables;

namespace ClientMV.Sound
{
    [System.Serializable]
    public class SoundPlayable : TimelineScriptObject
    {
	    public List<SoundTagInfo> SoundGroupInfo = new List<SoundTagInfo>();

	    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            // Inactive clips send nothing; Active is cleared below after one dispatch pass.
            if (!Active)
            {
                return;
            }

			foreach (var sound in SoundGroupInfo)
			{
				// Lane is not set here, so every message carries the Center default from
				// OnSoundPlayableMessage.
				GameSystem.Dispatcher.Dispatch(null, new OnSoundPlayableMessage
				{
					SoundGroupName = sound.SoundGroupName,
					Delay = sound.Delay,
					SType = sound.SType
				}, "PlayTimelineSound");
			}

            Active = false;
        }

        public void PreloadTimelineSoundGroup()
        {
            var module = GameSystem.FindModule<SoundModule>();

            if (module != null)
            {
                var groups = new List<string>();

                foreach (var soundTag in SoundGroupInfo)
                {
                    // Only Timeline-type entries are preloaded; entries of other types are still
                    // dispatched but are not loaded here.
                    if (soundTag.SType != SoundType.Timeline)
                        continue;

                    groups.Add(soundTag.SoundGroupName);
                }

                module.LoadSoundGroups("UsedUrgently", groups.ToArray());
            }
        }
    }

    [System.Serializable]
    public class SoundPlayableClip : PlayableAsset, UnityEngine.Timeline.ITimelineClipAsset
    {
        public SoundPlayable template = new SoundPlayable();

        public UnityEngine.Timeline.ClipCaps clipCaps
        {
            get { return UnityEngine.Timeline.ClipCaps.None; }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<SoundPlayable>.Create(graph, template);
            
            var soundPlayable = playable.GetBehaviour();
            
            soundPlayable.Initialize(owner);
            
            soundPlayable.PreloadTimelineSoundGroup();
            
            return playable;
        }
    }
}
