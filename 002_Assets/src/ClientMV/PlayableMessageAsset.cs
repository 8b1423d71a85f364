/*
 * Lets a Timeline clip dispatch a named message. PlayableMessageClip creates a behaviour from its
 * template, marks it active and registers it with the owner's PlayableDirectorHelper; on the first
 * processed frame while active, the behaviour dispatches an OnGraphStartMessage carrying the clip
 * duration and its dictionary under EventName, then deactivates itself.
 */
using System;
using Melvezo;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using ClientMV.Presentation;
using ClientMV.Timeline;

namespace ClientMV {
    public class OnGraphStartMessage : MessageBase {
        public float Duration;

        [SerializeField]
        public SerializableDictionary Dictionary;
    }

    [Serializable]
    public class PlayableMessageBehaviour : TimelineScriptObject {
        public string EventName;

        [SerializeField]
        public SerializableDictionary Dictionary;

        // 클립이 시작될 떄.
        public override void ProcessFrame(Playable playable, FrameData info, object playerData) {
            if (!Active)
                return;

            // A missing EventName only logs an error; the message is still dispatched.
            if(EventName.IsNullOrEmpty())
                Debug.LogError("EventName이 설정되지 않았습니다.");

            var dispatcher = GameSystem.Dispatcher;
            OnGraphStartMessage msg = new OnGraphStartMessage() {
                Duration = (float) playable.GetDuration(),
                Dictionary = Dictionary,
            };

            dispatcher.Dispatch(null, msg, EventName);

            // Clearing Active makes later frames return early, so the message goes out once until
            // Active is set again.
            Active = false;
        }
    }

    [Serializable]
    public class PlayableMessageClip : PlayableAsset, ITimelineClipAsset {
        public PlayableMessageBehaviour template = new PlayableMessageBehaviour();

        public ClipCaps clipCaps { get; private set; }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) {
            var playable = ScriptPlayable<PlayableMessageBehaviour>.Create(graph, template);
            var behaviour = playable.GetBehaviour();
            var playableDirectorHelper = owner.GetOrAddComponent<PlayableDirectorHelper>();

            behaviour.Director = owner.GetComponent<PlayableDirector>();
            behaviour.Active = true;
            playableDirectorHelper.AddTimelineObject(behaviour);

            return playable;
        }
    }
}
