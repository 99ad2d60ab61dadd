// Stand-in for the engine: a particle system draws nothing but counts its particles, emitting at its
// rate while playing and letting each one live its start lifetime, so effects can be seen to die out.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		[SerializeField] bool mPlaying = true;
		[SerializeField] bool mPaused;
		[SerializeField] bool mEnableEmission = true;
		[SerializeField] float mEmissionRate = 10f;
		[SerializeField] float mStartLifetime = 5f;
		[SerializeField] float mStartSpeed = 5f;
		[SerializeField] float mPlaybackSpeed = 1f;
		[SerializeField] int mMaxParticles = 1000;

		// Remaining lives of the live particles, and the part of a particle due to be emitted.
		List<float> mLives = new List<float>();
		float mPending;

		public bool enableEmission { get => mEnableEmission; set => mEnableEmission = value; }
		public float emissionRate { get => mEmissionRate; set => mEmissionRate = value; }
		public float startLifetime { get => mStartLifetime; set => mStartLifetime = value; }
		public float startSpeed { get => mStartSpeed; set => mStartSpeed = value; }
		public float playbackSpeed { get => mPlaybackSpeed; set => mPlaybackSpeed = value; }
		public bool isPlaying => mPlaying && !mPaused;
		public int particleCount => mLives.Count;

		public void Play() { mPlaying = true; mPaused = false; }
		public void Pause() { if (mPlaying) mPaused = true; }

		void Update()
		{
			if (!isPlaying) return;
			float dt = Time.deltaTime * mPlaybackSpeed;
			for (int i = 0; i < mLives.Count; ++i) mLives[i] -= dt;
			mLives.RemoveAll(life => life <= 0f);
			if (!mEnableEmission) { mPending = 0f; return; }
			mPending += mEmissionRate * dt;
			for (; mPending >= 1f; mPending -= 1f)
			{
				if (mLives.Count < mMaxParticles && mStartLifetime > 0f) mLives.Add(mStartLifetime);
			}
		}
	}
}
