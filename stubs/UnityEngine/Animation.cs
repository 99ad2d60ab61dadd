// Stand-in for the engine: animations move nothing, but their states keep a time that advances with
// the frames, so playing clips end (or loop) as they would in the engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

	public sealed class AnimationClip : Object
	{
		// Clips are blank assets: one without a length lasts a second.
		public const float DefaultLength = 1f;
		[SerializeField] float m_Length = 0f;
		[SerializeField] WrapMode m_WrapMode = WrapMode.Default;

		public AnimationClip() { }
		public float length => m_Length > 0f ? m_Length : DefaultLength;
		internal WrapMode wrapMode => m_WrapMode;
	}

	public sealed class AnimationState
	{
		internal AnimationState(AnimationClip clip, string name, WrapMode wrapMode) { this.clip = clip; this.name = name; this.wrapMode = wrapMode; }

		internal AnimationClip clip { get; }
		public string name { get; set; }
		internal bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float length => clip.length;
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		// Serialized as the engine names them: the default clip and the clip list.
		[SerializeField] AnimationClip m_Animation = null;
		[SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
		[SerializeField] WrapMode m_WrapMode;
		[SerializeField] bool m_PlayAutomatically = true;
		[SerializeField] AnimationCullingType m_CullingType;

		// Run-time states, made from the clips at first use (Instantiate copies them with the component).
		sealed class Runtime
		{
			public List<AnimationState> states = new List<AnimationState>();
			public List<string> queue = new List<string>();
			public bool used;
		}
		Runtime mRuntime;

		Runtime runtime
		{
			get
			{
				if (mRuntime == null)
				{
					mRuntime = new Runtime();
					if (m_Animation != null) addState(m_Animation, m_Animation.name);
					foreach (AnimationClip clip in m_Animations)
					{
						if (clip != null && clip != m_Animation) addState(clip, clip.name);
					}
				}
				return mRuntime;
			}
		}

		void addState(AnimationClip clip, string name)
		{
			List<AnimationState> states = mRuntime.states;
			states.RemoveAll(s => s.name == name);
			states.Add(new AnimationState(clip, name, m_WrapMode));
		}

		public AnimationClip clip => m_Animation;
		public bool playAutomatically { get => m_PlayAutomatically; set => m_PlayAutomatically = value; }
		public AnimationCullingType cullingType { get => m_CullingType; set => m_CullingType = value; }
		// As in the engine, the mode given here is also given to every state.
		public WrapMode wrapMode
		{
			get => m_WrapMode;
			set { m_WrapMode = value; foreach (AnimationState state in runtime.states) state.wrapMode = value; }
		}

		public AnimationState this[string name] => runtime.states.Find(s => s.name == name);
		public int GetClipCount() => runtime.states.Count;
		public IEnumerator GetEnumerator() => runtime.states.ToArray().GetEnumerator();

		public void AddClip(AnimationClip clip, string newName)
		{
			_ = runtime;
			AnimationClip[] clips = new AnimationClip[m_Animations.Length + 1];
			m_Animations.CopyTo(clips, 0);
			clips[m_Animations.Length] = clip;
			m_Animations = clips;
			addState(clip, newName);
		}

		public bool isPlaying => runtime.states.Exists(s => s.enabled);

		public bool Play() => m_Animation != null && Play(m_Animation.name);
		// Stops the others; a state that is already playing goes on from where it is.
		public bool Play(string animation)
		{
			Runtime r = runtime;
			r.used = true;
			AnimationState target = this[animation];
			if (target == null) return false;
			foreach (AnimationState state in r.states)
			{
				if (state != target) { state.enabled = false; state.time = 0f; }
			}
			if (!target.enabled) target.time = target.speed < 0f ? target.length : 0f;
			target.enabled = true;
			return true;
		}
		// Nothing is blended here: the fade ends at once.
		public void CrossFade(string animation) { Play(animation); }

		public AnimationState PlayQueued(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return null;
			if (isPlaying) runtime.queue.Add(animation);
			else Play(animation);
			return state;
		}

		public void Stop()
		{
			Runtime r = runtime;
			r.used = true;
			r.queue.Clear();
			foreach (AnimationState state in r.states) { state.enabled = false; state.time = 0f; }
		}

		void Start()
		{
			if (m_PlayAutomatically && !runtime.used) Play();
		}

		void Update()
		{
			Runtime r = runtime;
			float dt = Time.deltaTime;
			foreach (AnimationState state in r.states)
			{
				if (!state.enabled) continue;
				state.time += dt * state.speed;
				WrapMode mode = state.wrapMode != WrapMode.Default ? state.wrapMode : state.clip.wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) continue;
				if (state.speed >= 0f ? state.time >= state.length : state.time <= 0f)
				{
					// Once (and Clamp, its alias) stops at the end and rewinds.
					state.enabled = false;
					state.time = 0f;
				}
			}
			if (r.queue.Count > 0 && !r.states.Exists(s => s.enabled))
			{
				string next = r.queue[0];
				r.queue.RemoveAt(0);
				Play(next);
			}
		}
	}
}
