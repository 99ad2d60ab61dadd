/*
 * Base of the game types whose names and texts come from the string tables. Each derived class
 * declares its own initStrings; calling it through this base (as TypeList does when the language
 * changes) runs the one of the object's class. The flags below are shared by the derived types
 * that combine them into their own mFlags.
 */
using System;
using System.Reflection;

namespace Planetbase
{
	public abstract class Localizable
	{
		// Specialization flags, on bits its own constants leave free.
		public const int FlagMale = 1 << 3;
		public const int FlagHeadCover = 1 << 10;
		public const int FlagEyewear = 1 << 11;
		public const int FlagFacewear = 1 << 12;

		// Component type flags, above the ones ComponentType declares.
		public const int FlagHighPriorityRepair = 1 << 27;
		public const int FlagRequiresExternalAccess = 1 << 28;

		public void initStrings()
		{
			// The most derived public initStrings() of this object's class.
			MethodInfo method = GetType().GetMethod("initStrings", Type.EmptyTypes);
			if(method != null && method.DeclaringType != typeof(Localizable))
			{
				method.Invoke(this, null);
			}
		}
	}
}
