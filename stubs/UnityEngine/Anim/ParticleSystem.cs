// Stand-in for UnityEngine.ParticleSystem: play state, emission by rate and Emit, particles that move and age with the frame loop (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Only constant ranges exist here. Evaluate ignores time and picks between min and max by
		/// the lerp value, so no curve shape applies.
		/// </summary>
		public struct MinMaxCurve
		{
			public float constantMin, constantMax;
			public float constant { get { return constantMax; } set { constantMin = constantMax = value; } }
			public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
			public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
			public float Evaluate(float time, float lerp = 1f) { return constantMin + (constantMax - constantMin) * lerp; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			public Color colorMin, colorMax;
			public Color color { get { return colorMax; } set { colorMin = colorMax = value; } }
			public MinMaxGradient(Color color) { colorMin = colorMax = color; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
			public float startSize { get; set; }
			public Color32 startColor { get; set; }
			public float rotation { get; set; }
			public float angularVelocity { get; set; }
			public uint randomSeed { get; set; }
		}

		public struct MainModule
		{
			readonly ParticleSystem ps;
			internal MainModule(ParticleSystem p) { ps = p; }
			public float duration { get { return ps.m_Duration; } set { ps.m_Duration = value; } }
			public bool loop { get { return ps.loop; } set { ps.loop = value; } }
			public bool playOnAwake { get { return ps.playOnAwake; } set { ps.playOnAwake = value; } }
			public MinMaxCurve startLifetime { get { return ps.m_Lifetime; } set { ps.m_Lifetime = value; } }
			public MinMaxCurve startSpeed { get { return ps.m_Speed; } set { ps.m_Speed = value; } }
			public MinMaxCurve startSize { get { return ps.m_Size; } set { ps.m_Size = value; } }
			public MinMaxGradient startColor { get { return ps.m_Color; } set { ps.m_Color = value; } }
			public float simulationSpeed { get { return ps.playbackSpeed; } set { ps.playbackSpeed = value; } }
			public ParticleSystemSimulationSpace simulationSpace { get { return ps.simulationSpace; } set { ps.simulationSpace = value; } }
			public int maxParticles { get { return ps.maxParticles; } set { ps.maxParticles = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem ps;
			internal EmissionModule(ParticleSystem p) { ps = p; }
			public bool enabled { get { return ps.enableEmission; } set { ps.enableEmission = value; } }
			public MinMaxCurve rateOverTime { get { return ps.m_Rate; } set { ps.m_Rate = value; } }
			public MinMaxCurve rate { get { return ps.m_Rate; } set { ps.m_Rate = value; } }
		}

		float m_Duration = 5f;
		MinMaxCurve m_Lifetime = 5f, m_Speed = 5f, m_Size = 1f, m_Rate = 10f;
		MinMaxGradient m_Color = Color.white;
		List<Particle> particles = new List<Particle>();
		bool playing, paused;
		float emitDebt;

		public bool loop = true;
		public bool playOnAwake = true;
		public bool enableEmission = true;
		public float playbackSpeed = 1f;
		public float time;
		public int maxParticles = 1000;
		public uint randomSeed;
		public ParticleSystemSimulationSpace simulationSpace;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public float duration { get { return m_Duration; } }
		public float startLifetime { get { return m_Lifetime.constant; } set { m_Lifetime = value; } }
		public float startSpeed { get { return m_Speed.constant; } set { m_Speed = value; } }
		public float startSize { get { return m_Size.constant; } set { m_Size = value; } }
		public Color startColor { get { return m_Color.color; } set { m_Color = value; } }
		public float emissionRate { get { return m_Rate.constant; } set { m_Rate = value; } }
		public int particleCount { get { return particles.Count; } }
		public bool isPlaying { get { return playing && !paused; } }
		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return !playing && !paused && particles.Count == 0; } }
		public bool isEmitting { get { return playing && !paused && enableEmission; } }

		ParticleSystem[] Family(bool withChildren)
		{
			return withChildren && gameObject != null ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}

		public void Play(bool withChildren = true) { foreach (ParticleSystem p in Family(withChildren)) { if (!p.playing) p.time = 0f; p.playing = true; p.paused = false; } }
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Family(withChildren)) { p.playing = false; p.paused = false; } }
		public void Pause(bool withChildren = true) { foreach (ParticleSystem p in Family(withChildren)) if (p.playing) p.paused = true; }
		public void Clear(bool withChildren = true) { foreach (ParticleSystem p in Family(withChildren)) p.particles.Clear(); }
		public bool IsAlive(bool withChildren = true) { foreach (ParticleSystem p in Family(withChildren)) if (p.playing || p.particles.Count > 0) return true; return false; }

		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			foreach (ParticleSystem p in Family(withChildren))
			{
				if (restart) { p.particles.Clear(); p.time = 0f; p.emitDebt = 0f; }
				p.Step(t, true);
				p.playing = false;
				p.paused = true;
			}
		}

		/// <summary>
		/// There is no shape module: every particle starts at the origin (or the transform position
		/// in world space) and flies along forward at the sampled speed.
		/// </summary>
		public void Emit(int count)
		{
			Vector3 origin = simulationSpace == ParticleSystemSimulationSpace.World && transform != null ? transform.position : Vector3.zero;
			Vector3 dir = transform != null ? (simulationSpace == ParticleSystemSimulationSpace.World ? transform.forward : Vector3.forward) : Vector3.forward;
			for (int i = 0; i < count && particles.Count < maxParticles; i++)
			{
				float life = m_Lifetime.Evaluate(time, Random.value);
				particles.Add(new Particle
				{
					position = origin, velocity = dir * m_Speed.Evaluate(time, Random.value), remainingLifetime = life, startLifetime = life,
					startSize = m_Size.Evaluate(time, Random.value), startColor = m_Color.color
				});
			}
		}

		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
		{
			if (particles.Count < maxParticles)
				particles.Add(new Particle { position = position, velocity = velocity, startSize = size, remainingLifetime = lifetime, startLifetime = lifetime, startColor = color });
		}

		public int GetParticles(Particle[] array)
		{
			int n = Math.Min(array.Length, particles.Count);
			particles.CopyTo(0, array, 0, n);
			return n;
		}

		public void SetParticles(Particle[] array, int size)
		{
			particles.Clear();
			for (int i = 0; i < size && i < array.Length; i++) if (array[i].remainingLifetime > 0f) particles.Add(array[i]);
		}

		void Step(float dt, bool force)
		{
			// Once playing is false and force is unset, this returns at the top. After Stop or the
			// end of a non-looping run, live particles stop moving and aging, unlike Unity, where
			// they live out their lifetime.
			if (!force && (!playing || paused)) return;
			for (int i = particles.Count - 1; i >= 0; i--)
			{
				Particle p = particles[i];
				p.remainingLifetime -= dt;
				if (p.remainingLifetime <= 0f) { particles.RemoveAt(i); continue; }
				p.position += p.velocity * dt;
				p.rotation += p.angularVelocity * dt;
				particles[i] = p;
			}
			if (playing || force)
			{
				time += dt;
				if (time >= m_Duration)
				{
					if (loop) time = m_Duration > 0f ? time % m_Duration : 0f;
					else { time = m_Duration; playing = false; return; }
				}
				if (enableEmission)
				{
					// The rate is taken as a constant, and fractions carry over between frames: at
					// 10 per second and 0.016 s frames, one particle comes out about every seventh
					// frame.
					emitDebt += m_Rate.constant * dt;
					int n = (int)emitDebt;
					emitDebt -= n;
					if (n > 0) Emit(n);
				}
			}
		}

		internal override void OnEngineAwake() { if (playOnAwake) Play(false); }
		internal override void OnEngineFrame() { Step(Time.deltaTime * playbackSpeed, false); }
	}
}
