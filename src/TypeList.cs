/*
 * Keeps one lazily built registry per concrete list class LT, holding game type objects in
 * registration order plus a dictionary keyed by each object's runtime class name. The LT
 * constructor fills the registry through add, and every static lookup goes through getInstance, so
 * the first lookup builds the whole list. Each new list also registers itself with
 * TypeListManager, and initStrings forwards to every entry that is Localizable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public abstract class TypeList<T, LT> : TypeListBase where LT : TypeList<T, LT>, new()
	{
		private static LT mInstance;
		protected List<T> mTypeList;
		protected Dictionary<string, T> mTypeDictionary;

		public TypeList()
		{
			mTypeList = new List<T>();
			mTypeDictionary = new Dictionary<string, T>();
			TypeListManager.getInstance().addList(this);
		}

		protected void add(T t)
		{
			// The key is the object's runtime class name, so a duplicate class logs a warning and
			// then Dictionary.Add throws ArgumentException.
			var typeName = t.GetType().Name;
			if(mTypeDictionary.ContainsKey(typeName))
			{
				Debug.LogWarning("Type list already contains entry: " + typeName);
			}

			mTypeList.Add(t);
			mTypeDictionary.Add(typeName, t);
		}

		public override void initStrings()
		{
			var typeCount = mTypeList.Count;
			for(var i = 0; i < typeCount; i++)
			{
				var localizable = mTypeList[i] as Localizable;

				if(localizable != null)
				{
					localizable.initStrings();
				}
			}
		}

		/// <summary>
		/// Looks up by the class name of S, so find&lt;Driller&gt;() returns the entry keyed
		/// "Driller", or default(T), which is null for class types, when it is absent.
		/// </summary>
		public static T find<S>()
		{
			var typeList = getInstance();
			var typeName = typeof(S).Name;
			if(typeList.mTypeDictionary.ContainsKey(typeName))
			{
				return getInstance().mTypeDictionary[typeName];
			}

			return default(T);
		}

		public static T findCaseInsensitive(string typeName)
		{
			var typeList = getInstance();
			typeName = typeName.ToLower();
			var typeCount = typeList.mTypeList.Count;
			for(var i = 0; i < typeCount; i++)
			{
				if(typeList.mTypeList[i].GetType().Name.ToLower() == typeName)
				{
					return typeList.mTypeList[i];
				}
			}

			return default(T);
		}

		public static T find(string typeName)
		{
			var typeList = getInstance();
			if(typeList.mTypeDictionary.ContainsKey(typeName))
			{
				return typeList.mTypeDictionary[typeName];
			}

			return default(T);
		}

		/// <summary>
		/// Returns the first entry in registration order whose lowercased class name contains the
		/// lowercased input, so "rill" would match Driller.
		/// </summary>
		public static T findPartial(string typeName)
		{
			var typeList = getInstance();
			var typeCount = typeList.mTypeList.Count;
			for(var i = 0; i < typeCount; i++)
			{
				if(typeList.mTypeList[i].GetType().Name.ToLower().Contains(typeName.ToLower()))
				{
					return typeList.mTypeList[i];
				}
			}

			return default(T);
		}


		/// <summary>
		/// Returns the registry's own list, not a copy.
		/// </summary>
		public static List<T> get()
		{
			return getInstance().mTypeList;
		}

		public static int getCount()
		{
			return getInstance().mTypeList.Count;
		}

		public static LT getInstance()
		{
			if(mInstance == null)
			{
				mInstance = new LT();
			}

			return mInstance;
		}
	}
}
