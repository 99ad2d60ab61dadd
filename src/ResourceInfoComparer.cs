/*
 * Sorts ResourceInfo entries in ascending order of their resource type's index, so lists follow
 * the order of the resource type list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Planetbase
{
	//----------------------------------------------------------------------------
	/**
	 * Resource info comparer used in Sorting resource info.
	 */
	public class ResourceInfoComparer : IComparer<ResourceInfo>
	{
		//------------------------------------------------------------------------
		/**
		 * IComparer implementation.
		 */
		public int Compare(ResourceInfo x, ResourceInfo y)
		{
			// A negative result puts x first. For example, indices 2 and 5 give -3, and equal
			// types give 0.
			return x.getResourceType().getTypeIndex() - y.getResourceType().getTypeIndex();
		}
	}
}
