// Stand-in for the Unity engine (UnityEngine): audio clips, sources and filters as plain holders (nothing sounds).
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		/// <summary>
		/// Play and PlayOneShot do nothing here, unlike Unity, which plays the clip.
		/// </summary>
		public void Play() { }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class AudioLowPassFilter : Behaviour { }

	public class AudioDistortionFilter : Behaviour { }

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
