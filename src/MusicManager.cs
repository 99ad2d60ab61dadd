/*
 * Decides which music plays from game events and a countdown timer. The on* methods are called on
 * state changes (title, loading, new or loaded game, tension, game end) and set the music type or
 * the timer. update, which has to run every frame, counts the timer down and then either starts
 * game music or ends tension music. Playback and fading themselves go through AudioPlayer.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Planetbase
{
    public class MusicManager : Singleton<MusicManager>
    {
        public const float MusicTensionTime = 10.0f;
        public const float MusicStartNewGameTime = 32.0f;
        public const float MusicStartLoadGameTime = 10.0f;
        public const float BetweenMusicSilenceTime = 40.0f;
        /// <summary>
        /// Sentinel meaning no countdown is running.
        /// </summary>
        private const float InvalidTime = -1.0f;

        enum MusicType
        {
            None,
            Menu,
            Game,
            Tension,
        }
        
        private MusicType mMusicType = MusicType.None;
        private float mGameMusicTimer = InvalidTime;
		/// <summary>
		/// Track passed to the next game-music start. -1 lets the clip be chosen at random, and the
		/// value is reset after use so later starts pick randomly.
		/// </summary>
		private int mNextTrackIndex = -1;

        public MusicManager()
        {
        }

        public void onTitle()
        {
            AudioPlayer.getInstance().playMusic(SoundListMenu.getInstance().Menu);
            mMusicType = MusicType.Menu;
            // Clearing the timer keeps update from starting game music over the menu track.
            mGameMusicTimer = InvalidTime;
        }

        public void onLoading()
        {
            AudioPlayer.getInstance().stopMusic();
            mMusicType = MusicType.None;
            mGameMusicTimer = InvalidTime;
        }

        public void onGameLoadGame()
        {
            // Game music starts 10 seconds after a load and 32 seconds after a new game.
            mGameMusicTimer = MusicStartLoadGameTime;
        }

        public void onGameNewGame(int trackIndex)
        {
            mGameMusicTimer = MusicStartNewGameTime;
			mNextTrackIndex = trackIndex;
        }

        public void onGameEnd()
        {
            AudioPlayer.getInstance().stopMusic();
            mMusicType = MusicType.None;
        }

        public void onTension()
        {
            if (mMusicType != MusicType.Tension)
            {
                AudioPlayer.getInstance().playMusic(SoundList.getInstance().Tension);
                mMusicType = MusicType.Tension;
            }

            // Reset on every call, so repeated tension events keep tension music going until 10
            // seconds pass without one.
            mGameMusicTimer = MusicTensionTime;
        }

        public void update(float timeStep)
        {
            // Handle delay or stop of music
            if (mGameMusicTimer != InvalidTime)
            {
                mGameMusicTimer -= timeStep;
                if (mGameMusicTimer < 0.0f)
                {
                    if (mMusicType == MusicType.Tension)
                    {
                        // When tension expires, the music fades out and game music is scheduled 32
                        // seconds later. mMusicType becomes None, so the next expiry takes the
                        // else branch.
                        mGameMusicTimer = MusicStartNewGameTime;
                        AudioPlayer.getInstance().stopMusic();
                        mMusicType = MusicType.None;
                    }
                    else
                    {
                        mGameMusicTimer = InvalidTime;
                        AudioPlayer.getInstance().playMusic(SoundList.getInstance().Game, mNextTrackIndex);
                        mMusicType = MusicType.Game;
						mNextTrackIndex = -1;
                    }
                }
            }
            else if (mMusicType == MusicType.Game && !AudioPlayer.getInstance().isMusicPlaying())
            {
                // Game music ended on its own. After 40 seconds of silence, the timer branch
                // starts game music again.
                mGameMusicTimer = BetweenMusicSilenceTime;
                mMusicType = MusicType.None;
            }
        }
    }
}
