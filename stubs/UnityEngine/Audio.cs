// Stand-in for Unity's AudioClip, AudioSource and AudioListener: state only, no device (headless).
using UnityEngine.Headless;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip()
		{
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField]
		AudioClip m_Clip;
		[SerializeField]
		float m_Volume = 1f;
		[SerializeField]
		bool m_Loop;
		bool playing;
		int playFrame;

		public AudioClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp(value, 0f, 1f); }
		}

		public bool loop
		{
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		// Placeholder clips have no length: a one-shot plays during the frame of Play() only; a loop until Stop().
		public bool isPlaying
		{
			get { return playing && m_Clip != null && (m_Loop || playFrame == Runtime.frame); }
		}

		public void Play()
		{
			playing = true;
			playFrame = Runtime.frame;
		}

		public void Stop()
		{
			playing = false;
		}
	}
}
