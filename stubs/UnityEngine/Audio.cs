// Stand-in for the engine: audio plays nothing, but a source is playing until its clip's length has
// passed (in real time, faster or slower with its pitch), or for as long as it loops.
namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
		public AudioMixerGroup() { }
	}
}

namespace UnityEngine
{
	using UnityEngine.Audio;

	/// <summary>
	/// Only Logarithmic exists in this stub, while the engine's enum also has Linear and Custom.
	/// </summary>
	public enum AudioRolloffMode { Logarithmic }

	public sealed class AudioClip : Object
	{
		// Clips are blank assets: one without a length lasts a second.
		public const float DefaultLength = 1f;
		[SerializeField] float m_Length = 0f;

		public AudioClip() { }
		public float length => m_Length > 0f ? m_Length : DefaultLength;
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip mClip;
		[SerializeField] AudioMixerGroup mOutputAudioMixerGroup;
		[SerializeField] float mVolume = 1f;
		[SerializeField] float mPitch = 1f;
		[SerializeField] bool mLoop;
		[SerializeField] float mSpatialBlend;
		[SerializeField] float mDopplerLevel = 1f;
		[SerializeField] int mPriority = 128;
		[SerializeField] AudioRolloffMode mRolloffMode = AudioRolloffMode.Logarithmic;
		[SerializeField] float mMinDistance = 1f;
		[SerializeField] float mMaxDistance = 500f;
		bool mPlaying;
		float mTime;

		public AudioClip clip { get => mClip; set => mClip = value; }
		public AudioMixerGroup outputAudioMixerGroup { get => mOutputAudioMixerGroup; set => mOutputAudioMixerGroup = value; }
		public float volume { get => mVolume; set => mVolume = Mathf.Clamp01(value); }
		public float pitch { get => mPitch; set => mPitch = value; }
		public bool loop { get => mLoop; set => mLoop = value; }
		public float spatialBlend { get => mSpatialBlend; set => mSpatialBlend = Mathf.Clamp01(value); }
		public float dopplerLevel { get => mDopplerLevel; set => mDopplerLevel = value; }
		public int priority { get => mPriority; set => mPriority = value; }
		public AudioRolloffMode rolloffMode { get => mRolloffMode; set => mRolloffMode = value; }
		public float minDistance { get => mMinDistance; set => mMinDistance = value; }
		public float maxDistance { get => mMaxDistance; set => mMaxDistance = value; }
		public bool isPlaying => mPlaying && mClip != null;

		public void Play() { mPlaying = mClip != null; mTime = 0f; }
		public void Stop() { mPlaying = false; mTime = 0f; }

		void Update()
		{
			if (!isPlaying) return;
			mTime += Time.unscaledDeltaTime * Mathf.Abs(mPitch);
			float length = mClip.length;
			if (mTime < length) return;
			if (mLoop) mTime %= length;
			else { mPlaying = false; mTime = 0f; }
		}
	}

	// Filters keep their settings (the engine's defaults at first) and filter nothing.
	public sealed class AudioEchoFilter : Behaviour
	{
		public float delay = 500f, decayRatio = 0.5f, dryMix = 1f, wetMix = 1f;
	}

	public sealed class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f, lowpassResonanceQ = 1f;
	}

	public sealed class AudioReverbFilter : Behaviour
	{
		public float dryLevel = 0f, roomHF = -100f, roomLF = 0f, roomRolloff = 0f, decayTime = 1.49f,
			decayHFRatio = 0.83f, reflectionsLevel = -2602f, reflectionsDelay = 0f, reverbLevel = 200f,
			reverbDelay = 0.011f, hfReference = 5000f, lfReference = 250f, diffusion = 100f, density = 100f;
	}
}
