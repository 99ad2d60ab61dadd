/*
 * Builds random names from three line-separated text resources, loaded once into a lazily created
 * shared instance. Gender picks the first-name pool, and "Dr. " is prepended for doctors. Draws
 * give a full first name (6 in 8), a name plus an initial (1 in 8) or two initials (1 in 8), then
 * a last name. clear drops the instance so the lists reload on the next getInstance.
 */
using UnityEngine;
using System;

namespace Planetbase
{
	// Character name generation from predetermined pools of surnames and first names.
	class NameGenerator
	{
		private static NameGenerator mInstance = null;

		private string[] mMaleFirstNames;
		private string[] mFemaleFirstNames;
		private string[] mLastNames;
		private System.Random mRandom;

		public static NameGenerator getInstance()
		{
			if (mInstance == null)
			{
				mInstance = new NameGenerator();
			}

			return mInstance;
		}

		public NameGenerator()
		{
			mMaleFirstNames = loadList("male_names");
			mFemaleFirstNames = loadList("female_names");
			mLastNames = loadList("last_names");
			mRandom = new System.Random();
		}

		public void clear()
		{
			mInstance = null;
		}

		public string generate(Human.Gender gender, bool doctor)
		{
			string[] firstNames = gender == Human.Gender.Male ? mMaleFirstNames : mFemaleFirstNames;

			string name = string.Empty;
			if(doctor)
			{
				name += "Dr. ";
			}

			int firstNameType = mRandom.Next(0, 8);
			if(firstNameType == 0)
			{
				// Add first name with one extra initial

				name += firstNames[mRandom.Next(0, firstNames.Length)] + " ";
				// [0] takes the first character, so this appends a single letter followed by ". ".
				name += firstNames[mRandom.Next(0, firstNames.Length)][0] + ". ";
			}
			else if(firstNameType == 1)
			{
				// Add initials

				name += firstNames[mRandom.Next(0, firstNames.Length)][0] + ".";
				name += firstNames[mRandom.Next(0, firstNames.Length)][0] + ". ";
			}
			else
			{
				// Add first name

				name += firstNames[mRandom.Next(0, firstNames.Length)] + " ";
			}

			name += getRandomLastName();

			return name;
		}

		private static readonly char[] Separators = { '\n', '\r' };

		private string[] loadList(string name)
		{
			var file = Resources.Load("Text/" + name) as TextAsset;
			// Splitting on both CR and LF, with empty entries removed, handles either line ending
			// and leaves one name per entry.
			return file.text.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
		}
		
		private string getRandomLastName()
		{
			// Hyphenated last names are sometimes used whole

			int hyphen = mRandom.Next(0, 4);

			string lastName = mLastNames[mRandom.Next(0, mLastNames.Length)];
			var lastNameSplit = lastName.Split('-');

			// Unhyphenated names, and 1 in 4 hyphenated ones, are returned with hyphens removed.
			if (lastNameSplit.Length <= 1 || hyphen == 0)
			{
				return lastName.Replace("-", string.Empty);
			}

			// Recompose embedded last names

			string[] secondPart = null;
			// Redraws until another hyphenated name comes up, which the first draw shows exists;
			// parts A-B and C-D give "AD".
			while (secondPart == null || secondPart.Length <= 1)
			{
				string lastName2 = mLastNames[mRandom.Next(0, mLastNames.Length)];
				secondPart = lastName2.Split('-');
			}

			return lastNameSplit[0] + secondPart[secondPart.Length - 1];
		}
	}
}
