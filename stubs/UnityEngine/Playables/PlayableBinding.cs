// Stands in for the Unity engine: UnityEngine.Playables.PlayableBinding, one output of a playable asset (for a timeline, a track).
namespace UnityEngine.Playables
{
	public struct PlayableBinding
	{
		public static readonly PlayableBinding[] None = new PlayableBinding[0];

		public PlayableBinding(Object sourceObject, string streamName)
		{
			this.sourceObject = sourceObject;
			this.streamName = streamName;
		}

		public Object sourceObject { get; set; }

		public string streamName { get; set; }
	}
}
