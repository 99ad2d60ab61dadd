/*
 * Extension methods that configure and start a Unity AudioSource from a SoundDefinition. They set
 * clip choice, pitch and volume jitter, looping, priority, spatial blend, mixer group and distance
 * rolloff. play is the entry point used by AudioSlot. The private helpers read optional random
 * ranges from GameSoundDefinition and fall back to fixed values for other definitions.
 */
using UnityEngine;
using System;
using Planetbase;

/**
* Various extensions for unity components.
*/
public static class AudioSourceExtensions
{
    /// <summary>
    /// One shared generator for picking alternative clips.
    /// </summary>
    private static System.Random mRandom = new System.Random();

	/**
   * Sets the sound up.
   *
   * @param definition Data definition of a sound.
   * @param loop Whether or not to loop the sound.
   * @param overallVolume Overall volume.
   */
	public static void play(this AudioSource audioSource, SoundDefinition definition, bool loop, float overallVolume, int trackIndex = -1)
	{
		// Definitions with no clip at all, such as NoSound, leave the source untouched and nothing
		// plays.
		if (definition != null && (definition.Clip != null || (definition.AlternativeClips != null && definition.AlternativeClips.Length > 0)))
		{
			audioSource.dopplerLevel = 0.0f;
			// A single Clip always wins over the alternatives.
			if (definition.Clip != null)
			{
				audioSource.clip = definition.Clip;
			}
			else
			{
				int i = 0;
				if(trackIndex == -1)
				{
					i = mRandom.Next(0, definition.AlternativeClips.Length);
					// Avoids repeating the last clip by moving to the next one. With 3 clips and
					// clip 2 played last, a roll of 2 becomes (2+1)%3 = 0. The last index is
					// stored on the definition, so every source playing it shares it.
					if (i == definition.getLastPlayedClip())
					{
						i = (definition.getLastPlayedClip() + 1)%definition.AlternativeClips.Length;
					}
				}
				else
				{
					// Explicit track indexes wrap around, so index 5 with 3 clips plays clip 2.
					i = trackIndex%definition.AlternativeClips.Length;
				}

				audioSource.clip = definition.AlternativeClips[i];
				definition.setLastPlayedClip(i);
			}
			audioSource.setPitch(definition);
			audioSource.setVolume(definition, overallVolume);
			audioSource.loop = loop;
			audioSource.priority = definition.getPriority();
			// Either fully 3D or fully 2D, with nothing in between.
			audioSource.spatialBlend = definition.is3D() ? 1.0f : 0.0f;
			audioSource.outputAudioMixerGroup = definition.getMixerGroup();
			audioSource.rolloffMode = definition.getRolloffMode();
			audioSource.minDistance = definition.getMinDistance();
			audioSource.maxDistance = definition.getMaxDistance();
			audioSource.Play();
		}
	}
    
    private static void setPitch(this AudioSource audioSource, SoundDefinition definition)
    {
        GameSoundDefinition gameDefinition = definition as GameSoundDefinition;
        if (gameDefinition != null && gameDefinition.RandomPitch > 0.0f)
        {
            // Pitch is 1 plus a uniform offset. For example, RandomPitch 0.1 gives anything from
            // 0.9 to 1.1.
            audioSource.pitch = 1.0f + UnityEngine.Random.Range(-gameDefinition.RandomPitch, gameDefinition.RandomPitch);
        }
        else
        {
            audioSource.pitch = 1.0f;
        }
    }
    
    private static void setVolume(this AudioSource audioSource, SoundDefinition definition, float overallVolume)
    {
        float volume = definition.Volume;
        GameSoundDefinition gameDefinition = definition as GameSoundDefinition;
        if (gameDefinition != null && gameDefinition.RandomVolume > 0.0f)
        {
            // The jitter is clamped to 0..1 before the overall volume scales it. Volume 0.9 with
            // RandomVolume 0.2 can reach 1.1, which is clamped to 1.0, and then times 0.5 overall
            // gives 0.5.
            volume = Mathf.Clamp01(volume + UnityEngine.Random.Range(-gameDefinition.RandomVolume, gameDefinition.RandomVolume));
        }
        audioSource.volume = volume * overallVolume;
    }
}
