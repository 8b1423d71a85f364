/*
 * Bridges a Spine SkeletonGraphic on the same GameObject to the Melvezo message system. Start
 * subscribes to the skeleton's animation-complete and animation-event callbacks, and OnDestroy
 * removes them. Each callback fills one of four message objects and dispatches it to
 * MessageReceiver; nothing is sent while no receiver is set. Event names are routed by text: a
 * "Timeline." or "FX." prefix, or the exact name "SpeechBubble".
 */
using System;
using UnityEngine;
using DG.Tweening;
using Spine;

namespace ClientMV
{
    [AddComponentMenu("MV/Spine/SpineGraphicAssistant")]
    public class SpineGraphicAssistant : MonoBehaviour
    {
        public class AnimationCompleted : Melvezo.MessageBase
        {
            public TrackEntry Entry;
            public string AnimName;
        }

        public class FXHappened : Melvezo.MessageBase
        {
            public TrackEntry Entry;
            public string AnimName;
            public string FXName;
        }

        public class ShowTimeline : Melvezo.MessageBase
        {
            public TrackEntry Entry;
            public string AnimName;
            public string FXName;
        }

        public class ShowSpeechBubble : Melvezo.MessageBase
        {
            public TrackEntry Entry;
            public string AnimName;
        }

        static readonly string FX = "FX.";
        static readonly string SPEECH = "SpeechBubble";
        static readonly string TIMELINE = "Timeline.";

        /// <summary>
        /// These instances are static, so every component shares them and each dispatch overwrites
        /// their fields. A receiver must read the fields while handling the message and must not
        /// keep the message object.
        /// </summary>
        static AnimationCompleted completedMsg = new AnimationCompleted();
        static FXHappened fxMsg = new FXHappened();
        static ShowSpeechBubble showSpeechMsg = new ShowSpeechBubble();
        static ShowTimeline timelineMsg = new ShowTimeline();

        [HideInInspector]
        public object MessageReceiver;
        Spine.Unity.SkeletonGraphic skelGraphic;

        /// <summary>
        /// Returns silently when the object has no SpineGraphicAssistant, so the receiver is not
        /// stored anywhere.
        /// </summary>
        public static void SetMessageReceiver(GameObject obj, object receiver)
        {
            var graphicAssistant = obj.GetComponent<SpineGraphicAssistant>();
            if (graphicAssistant == null)
                return;

            graphicAssistant.MessageReceiver = receiver;
        }

        void Start()
        {
            // Without a SkeletonGraphic, nothing is subscribed and the component never dispatches.
            skelGraphic = GetComponent<Spine.Unity.SkeletonGraphic>();
            if (skelGraphic != null)
            {
                skelGraphic.AnimationState.Complete += OnComplete;
                skelGraphic.AnimationState.Event += OnEvent;
            }
        }

        void OnDestroy()
        {
            if (skelGraphic != null)
            {
                skelGraphic.AnimationState.Complete -= OnComplete;
                skelGraphic.AnimationState.Event -= OnEvent;
            }
        }

        void OnComplete(TrackEntry entry)
        {
            if (MessageReceiver == null)
                return;
            completedMsg.Entry = entry;
            completedMsg.AnimName = entry.Animation.Name;
            completedMsg.Dispatch(MessageReceiver);
        }

        void OnEvent(TrackEntry entry, Spine.Event e)
        {
            // The checks are separate ifs, but no name can start with both prefixes, so at most
            // one message is sent per event. Names matching none of the three are ignored.
            var name = e.Data.Name;
            if (name.StartsWith(TIMELINE))
                DispatchTimelineEvent(entry, e);
            if (name.StartsWith(FX))
                DispatchFxEvent(entry, e);
            if (name.Equals(SPEECH))
                DispatchSpeechEvent(entry);
        }

        void DispatchFxEvent(TrackEntry entry, Spine.Event e)
        {
            if (MessageReceiver == null)
                return;
            fxMsg.Entry = entry;
            fxMsg.AnimName = entry.Animation.Name;
            // Replace drops every occurrence of "FX.", so an event named "FX.Hit" yields the FX
            // name "Hit".
            fxMsg.FXName = e.Data.Name.Replace(FX, string.Empty);
            fxMsg.Dispatch(MessageReceiver);
        }

        void DispatchSpeechEvent(TrackEntry entry)
        {
            if (MessageReceiver == null)
                return;
            showSpeechMsg.Entry = entry;
            showSpeechMsg.AnimName = entry.Animation.Name;
            showSpeechMsg.Dispatch(MessageReceiver);
        }

        void DispatchTimelineEvent(TrackEntry entry, Spine.Event e)
        {
            if (MessageReceiver == null)
                return;
            timelineMsg.Entry = entry;
            timelineMsg.AnimName = entry.Animation.Name;
            // Uses the same stripping as the FX path: "Timeline.Intro" gives "Intro", and the
            // result is stored in the FXName field.
            timelineMsg.FXName = e.Data.Name.Replace(TIMELINE, string.Empty);
            timelineMsg.Dispatch(MessageReceiver);
        }
    }
}
