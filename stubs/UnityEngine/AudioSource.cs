// Stands in for the Unity engine: UnityEngine.AudioSource, a sound player on a GameObject. It makes no sound: it keeps
// whether it plays and whether it loops.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public bool loop { get; set; }

		// -1 left, 0 centre, 1 right.
		public float panStereo { get; set; }

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public AudioClip clip { get; set; }
	}
}
