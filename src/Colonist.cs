/*
 * Finds the living colonist inside a module who is closest to a given character. It scans the
 * shared character list and keeps the smallest squared distance seen so far. findNearestStanding
 * skips knocked-out colonists. findNearestVictim accepts knocked-out colonists but skips key
 * carriers. Both exclude the character itself and return null when nobody qualifies.
 */
using System;
using System.Collections.Generic;

namespace Planetbase
{
	public class Colonist : Human
	{
		
		public Colonist()
		{
			return;
		}

		
		public static Colonist findNearestStanding(Character character)
		{
			// Starts at float.MaxValue so the first qualifying colonist always replaces it.
			float closestDistance2 = float.MaxValue;
			Colonist result = null;
			IEnumerator<Character> enumerator = Character.mCharacters.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					Colonist colonist = enumerator.Current as Colonist;
					if (colonist != character && colonist != null && !colonist.isDead() && !colonist.isKo() && colonist.getLocation() == Location.Interior)
					{
						// Squared distance ranks candidates the same way real distance does,
						// without a square root. On a tie the earlier colonist stays, because only
						// a strictly smaller value replaces it.
						float sqrMagnitude = (character.getPosition() - colonist.getPosition()).sqrMagnitude;
						if (sqrMagnitude < closestDistance2)
						{
							result = colonist;
							closestDistance2 = sqrMagnitude;
						}
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			return result;
		}


        public static Colonist findNearestVictim(Character character)
        {
            float closestDistance2 = float.MaxValue;
            Colonist result = null;
            IEnumerator<Character> enumerator = Character.mCharacters.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    Colonist colonist = enumerator.Current as Colonist;
                    // The `as` cast yields null for non-colonists, so only Colonist entries pass
                    // this filter.
                    if ((colonist != null && colonist.getLocation() == Location.Interior) && (colonist != character) && (!colonist.hasFlag(Specialization.FlagCarrier)) && (!colonist.isDead()))
                    {
                        float sqrMagnitude = (character.getPosition() - colonist.getPosition()).sqrMagnitude;
                        if (sqrMagnitude < closestDistance2)
                        {
                            result = colonist;
                            closestDistance2 = sqrMagnitude;
                        }
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            return result;
        }
    }
}
