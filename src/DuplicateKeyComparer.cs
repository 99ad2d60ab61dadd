/*
 * Orders keys by CompareTo but never reports equality, so sorted collections keep duplicate keys.
 */
using System;
using System.Collections.Generic;

namespace Planetbase
{
	public class DuplicateKeyComparer<TKey>
		: IComparer<TKey> where TKey : IComparable
	{
		#region IComparer<TKey> Members
	
		public int Compare(TKey x, TKey y)
		{
			int result = x.CompareTo(y);

			return (result == 0) ? 1 : result;
		}
		
		#endregion
	}
}
