// Stand-in for part of the Unity engine: ParticleSystem and the modules the game touches, a plain holder of what is
// set. No particles are simulated, so none are ever alive or triggered.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ParticleSystemTriggerEventType {
		Enter = 0
	}

	public sealed class ParticleSystem : Component {
		[SerializeField] Burst[] m_Bursts = { new Burst() };
		[SerializeField] Color m_StartColor = Color.white;
		[SerializeField] int m_MaxParticles = 1000;
		Component[] m_Colliders = new Component[0];
		bool m_Playing;

		public bool isPlaying { get { return m_Playing; } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public MainModule main { get { return new MainModule(this); } }
		public TriggerModule trigger { get { return new TriggerModule(this); } }

		/// <summary>
		/// Play only sets a flag that nothing here clears, so isPlaying stays true from then on; in
		/// Unity it turns false once the system is stopped or a non-looping system has finished.
		/// </summary>
		public void Play() { m_Playing = true; }

		public int GetParticles(Particle[] particles) { return 0; }

		public void SetParticles(Particle[] particles, int size) { }

		public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles) {
			particles.Clear();
			return 0;
		}

		public struct Burst {
			public short minCount { get; set; }
			public short maxCount { get; set; }
		}

		public struct MinMaxGradient {
			internal Color m_Color;

			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient { m_Color = color }; }
		}

		public struct Particle {
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; }
			public float startLifetime { get; }
		}

		public struct EmissionModule {
			readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system) { m_System = system; }

			public int burstCount { get { return m_System.m_Bursts.Length; } }

			public int GetBursts(Burst[] bursts) {
				int n = Math.Min(bursts.Length, m_System.m_Bursts.Length);
				Array.Copy(m_System.m_Bursts, bursts, n);
				return n;
			}

			public void SetBursts(Burst[] bursts) { m_System.m_Bursts = (Burst[])bursts.Clone(); }
		}

		public struct MainModule {
			readonly ParticleSystem m_System;

			internal MainModule(ParticleSystem system) { m_System = system; }

			public MinMaxGradient startColor {
				get { return m_System.m_StartColor; }
				set { m_System.m_StartColor = value.m_Color; }
			}

			public int maxParticles { get { return m_System.m_MaxParticles; } }
		}

		public struct TriggerModule {
			readonly ParticleSystem m_System;

			internal TriggerModule(ParticleSystem system) { m_System = system; }

			public Component GetCollider(int index) {
				return index < m_System.m_Colliders.Length ? m_System.m_Colliders[index] : null;
			}

			public void SetCollider(int index, Component collider) {
				if (index >= m_System.m_Colliders.Length) Array.Resize(ref m_System.m_Colliders, index + 1);
				m_System.m_Colliders[index] = collider;
			}
		}
	}
}
