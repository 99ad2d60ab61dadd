/*
 * Keeps the player's persistent state: graphics and audio settings, the chosen language, tutorial
 * flags and, per planet, the set of milestones reached. load reads the settings file and then the
 * profile file, while save writes them in the opposite order. Each file is first written to a
 * temporary path and only swapped in over the real file once serialization finishes. Field initial
 * values act as defaults until a loaded file replaces them. The milestone sets are created only
 * inside loadProfile, so load must run before the milestone methods are used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class Profile : Singleton<Profile>
	{
		private static readonly string ProfilePath = Util.getFilesFolder() + "/Profile/profile.sav";
		private static readonly string SettingsPath = Util.getFilesFolder() + "/Settings/settings.sav";

		private string mLanguage = "en";
		private int mQualitySetting = 1;
		private int mAaSetting;
		private int mMusicVolumeSetting = 8;
		private int mSfxVolumeSetting = 8;
		/// <summary>
		/// One milestone set per planet, indexed in the same order as the planet type list.
		/// </summary>
		private HashSet<Milestone>[] mPlanetMilestones;
		private bool mTutorialPlayed;
		private bool mTutorialCompleted;

		public void load()
		{
			loadSettings();
			loadProfile();
		}

		public void save()
		{
			saveProfile();
			saveSettings();
		}

		private void loadProfile()
		{
			try
			{
				// Allocated fresh on every load, so earlier milestones are dropped and the array
				// length follows the current planet count.
				mPlanetMilestones = new HashSet<Milestone>[TypeList<Planet, PlanetList>.get().Count];
				for (int i = 0; i < mPlanetMilestones.Length; i++)
				{
					mPlanetMilestones[i] = new HashSet<Milestone>();
				}
				XmlNode rootNode = Serialization.beginLoad(ProfilePath);

				// With no root node, the tutorial flags keep their current values and every planet
				// starts with an empty set.
				if (rootNode != null)
				{
					XmlNode completionNode = rootNode["completion"];
					if (completionNode != null)
					{
						mTutorialPlayed = Serialization.deserializeBool(completionNode["tutorial-played"]);
						mTutorialCompleted = Serialization.deserializeBool(completionNode["tutorial-completed"]);
					}

					XmlNode planetsNode = rootNode["planets"];
					int planetIndex = 0;
					// Planets are matched by position, not by the name written on save, so the Nth
					// planet element fills the Nth set and the planet list order must match the
					// one used when the file was written.
					foreach (XmlNode planetNode in planetsNode.ChildNodes)
					{
						XmlNode milestonesNode = planetNode["milestones"];
						foreach (XmlNode milestoneNode in milestonesNode.ChildNodes)
						{
							string milestoneName = Serialization.deserializeString(milestoneNode);
							Milestone milestone = TypeList<Milestone, MilestoneList>.find(milestoneName);
							// Names with no matching milestone type are skipped rather than
							// failing the load.
							if (milestone != null)
							{
								mPlanetMilestones[planetIndex].Add(milestone);
							}
						}
						planetIndex++;
					}
				}
				Serialization.endLoad();
			}
			catch (IOException e)
			{
				Debug.LogError("Could not load profile: " + ProfilePath + ", error is: " + e.Message + ".\nFile is probably corrupt, try deleting it.");
			}
		}

		private void saveProfile()
		{
			// Serializing to a temporary path leaves the existing profile untouched if writing
			// throws.
			string tempPath = Util.getTempSavePath(ProfilePath);
			bool saved = false;
			try
			{
				XmlNode rootNode = Serialization.beginSave(tempPath, "profile");
				XmlNode completionNode = Serialization.createNode(rootNode, "completion", null);
				Serialization.serializeBool(completionNode, "tutorial-played", mTutorialPlayed);
				Serialization.serializeBool(completionNode, "tutorial-completed", mTutorialCompleted);

				XmlNode planetsNode = Serialization.createNode(rootNode, "planets", null);
				for (int i = 0; i < mPlanetMilestones.Length; i++)
				{
					// Planets and milestones are stored by type name, the same names find looks up
					// on load.
					XmlNode planetNode = Serialization.createNode(planetsNode, "planet", TypeList<Planet, PlanetList>.get()[i].GetType().Name);
					XmlNode milestonesNode = Serialization.createNode(planetNode, "milestones", null);
					foreach (Milestone milestone in mPlanetMilestones[i])
					{
						Serialization.serializeString(milestonesNode, "milestone", milestone.GetType().Name);
					}
				}
				Serialization.endSave();
				saved = true;
			}
			catch (Exception e)
			{
				// The partial temporary file is removed and the old profile stays as it was.
				File.Delete(tempPath);
				Debug.LogError("Could not save profile: " + e.Message);
			}

			if (saved)
			{
				// The old file is deleted first because File.Move does not overwrite an existing
				// destination.
				File.Delete(ProfilePath);
				File.Move(tempPath, ProfilePath);
			}
		}

		private void loadSettings()
		{
			try
			{
				XmlNode rootNode = Serialization.beginLoad(SettingsPath);
				if (rootNode != null)
				{
					XmlNode settingsNode = rootNode["settings"];
					if (settingsNode != null)
					{
						XmlNode languageNode = settingsNode["language"];
						if (languageNode != null)
						{
							mLanguage = Serialization.deserializeString(languageNode);
							// A stored code that the string list does not offer is replaced by
							// English.
							if (!StringList.getAllLanguageCodes().Contains(mLanguage))
							{
								mLanguage = "en";
							}
						}
						mQualitySetting = Serialization.deserializeInt(settingsNode["quality"]);
						mAaSetting = Serialization.deserializeInt(settingsNode["aa"]);
						// Both volumes are read only when a music-volume entry exists; otherwise
						// they keep their default of 8.
						if (settingsNode["music-volume"] != null)
						{
							mMusicVolumeSetting = Serialization.deserializeInt(settingsNode["music-volume"]);
							mSfxVolumeSetting = Serialization.deserializeInt(settingsNode["sfx-volume"]);
						}
					}
				}
				else
				{
					// With no settings root, the language comes from the operating system's
					// language.
					mLanguage = StringList.getLanguageCode(Application.systemLanguage);
					Debug.Log("Language detected: " + mLanguage);
				}
				Serialization.endLoad();
			}
			catch (IOException e)
			{
				Debug.LogError("Could not load settings: " + SettingsPath + ", error is: " + e.Message + "\nFile is probably corrupt, try deleting it.");
			}
		}

		private void saveSettings()
		{
			// Uses the same temporary-file swap as saveProfile.
			string tempPath = Util.getTempSavePath(SettingsPath);
			bool saved = false;
			try
			{
				XmlNode rootNode = Serialization.beginSave(tempPath, "profile");
				XmlNode settingsNode = Serialization.createNode(rootNode, "settings", null);
				Serialization.serializeString(settingsNode, "language", mLanguage);
				Serialization.serializeInt(settingsNode, "quality", mQualitySetting);
				Serialization.serializeInt(settingsNode, "aa", mAaSetting);
				Serialization.serializeInt(settingsNode, "music-volume", mMusicVolumeSetting);
				Serialization.serializeInt(settingsNode, "sfx-volume", mSfxVolumeSetting);
				Serialization.endSave();
				saved = true;
			}
			catch (Exception e)
			{
				File.Delete(tempPath);
				Debug.LogError("Could not save settings: " + e.Message);
			}

			if (saved)
			{
				File.Delete(SettingsPath);
				File.Move(tempPath, SettingsPath);
			}
		}

		/// <summary>
		/// planetIndex must lie within the planet list; adding a milestone already present changes
		/// nothing, since HashSet ignores duplicates.
		/// </summary>
		public void addPlanetMilestone(int planetIndex, Milestone milestone)
		{
			mPlanetMilestones[planetIndex].Add(milestone);
		}

		public bool isMilestoneCompleted(int planetIndex, Milestone milestone)
		{
			return mPlanetMilestones[planetIndex].Contains(milestone);
		}

		public int getMilestoneCount(int planetIndex)
		{
			return mPlanetMilestones[planetIndex].Count;
		}

		/// <summary>
		/// Sums the per-planet set sizes over the current planet list length.
		/// </summary>
		public int getTotalMilestoneCount()
		{
			int total = 0;
			int planetCount = TypeList<Planet, PlanetList>.get().Count;
			for (int i = 0; i < planetCount; i++)
			{
				total += mPlanetMilestones[i].Count;
			}
			return total;
		}

		public void setQualitySetting(int qualitySetting)
		{
			mQualitySetting = qualitySetting;
		}

		public void setAaSetting(int aaSetting)
		{
			mAaSetting = aaSetting;
		}

		public void setMusicVolumeSetting(int musicVolume)
		{
			mMusicVolumeSetting = musicVolume;
		}

		public void setSfxVolumeSetting(int sfxVolumeSetting)
		{
			mSfxVolumeSetting = sfxVolumeSetting;
		}

		public int getQualitySetting()
		{
			return mQualitySetting;
		}

		public int getAaSetting()
		{
			return mAaSetting;
		}

		public int getMusicVolumeSetting()
		{
			return mMusicVolumeSetting;
		}

		public float getMusicVolumeNormalized()
		{
			// Scales the stored level by tenths, so the default 8 gives 0.8.
			return mMusicVolumeSetting * 0.1f;
		}

		public int getSfxVolumeSetting()
		{
			return mSfxVolumeSetting;
		}

		public float getSfxVolumeNormalized()
		{
			return mSfxVolumeSetting * 0.1f;
		}

		public string getLanguage()
		{
			return mLanguage;
		}

		public void setLanguage(string language)
		{
			mLanguage = language;
		}

		public void setTutorialPlayed()
		{
			mTutorialPlayed = true;
		}

		public bool isTutorialPlayed()
		{
			return mTutorialPlayed;
		}

		public void setTutorialCompleted()
		{
			mTutorialCompleted = true;
		}

		public bool isTutorialCompleted()
		{
			return mTutorialCompleted;
		}
	}
}
