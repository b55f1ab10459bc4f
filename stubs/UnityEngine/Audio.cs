// Stand-in for part of the Unity engine: audio (AudioClip, AudioSource, AudioListener). Nothing is heard; a source
// plays its clip on the simulated clock.
using System;

namespace UnityEngine {
	public sealed class AudioClip : Object {
		int m_Samples, m_Channels, m_Frequency;
		float[] m_Data;

		public int samples { get { return m_Samples; } }
		public int channels { get { return m_Channels; } }
		public int frequency { get { return m_Frequency; } }

		internal float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { m_Name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
		}

		float[] Data { get { return m_Data ?? (m_Data = new float[m_Samples * m_Channels]); } }

		public bool GetData(float[] data, int offsetSamples) {
			int start = offsetSamples * m_Channels;
			Array.Copy(Data, start, data, 0, Math.Min(data.Length, Data.Length - start));
			return true;
		}

		public bool SetData(float[] data, int offsetSamples) {
			int start = offsetSamples * m_Channels;
			Array.Copy(data, 0, Data, start, Math.Min(data.Length, Data.Length - start));
			return true;
		}
	}

	public sealed class AudioSource : Behaviour {
		[SerializeField] AudioClip m_Clip;
		[SerializeField] bool m_Loop;
		[SerializeField] float m_Volume = 1f;
		bool m_Playing;
		double m_PlayStart;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

		// A clip plays for its length (or until stopped, when looping).
		public bool isPlaying {
			get {
				if (!m_Playing || m_Clip == null) return false;
				return m_Loop || Engine.now - m_PlayStart < m_Clip.length;
			}
		}

		public void Play() {
			m_Playing = true;
			m_PlayStart = Engine.now;
		}

		public void Stop() { m_Playing = false; }
	}

	public sealed class AudioListener : Behaviour {
		/// <summary>
		/// Only stored: AudioSource here never consults it, so a clip's play time keeps running
		/// while it is set, whereas in Unity setting it pauses audio playback.
		/// </summary>
		public static bool pause { get; set; }
	}
}
