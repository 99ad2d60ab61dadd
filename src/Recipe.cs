/*
 * Holds one to three ingredient subtypes and the subtype they make, and builds a readable
 * description from localized subtype strings.
 */
using UnityEngine;

namespace Planetbase
{
	/* Defines a crafting recipe. */
	public class Recipe
	{
		private ResourceSubtype[] mIngredients;
		private ResourceSubtype mMeal;
		
		public Recipe(ResourceSubtype ingredient1, ResourceSubtype meal)
		{
			mIngredients = new ResourceSubtype[1];
			mIngredients[0] = ingredient1;
			mMeal = meal;
		}
		public Recipe(ResourceSubtype ingredient1, ResourceSubtype ingredient2, ResourceSubtype meal)
		{
			mIngredients = new ResourceSubtype[2];
			mIngredients[0] = ingredient1;
			mIngredients[1] = ingredient2;
			mMeal = meal;
		}
		public Recipe(ResourceSubtype ingredient1, ResourceSubtype ingredient2, ResourceSubtype ingredient3, ResourceSubtype meal)
		{
			mIngredients = new ResourceSubtype[3];
			mIngredients[0] = ingredient1;
			mIngredients[1] = ingredient2;
			mIngredients[2] = ingredient3;
			mMeal = meal;
		}
		
		// Gets the produced subtype.
		public ResourceSubtype getMeal()
		{
			return mMeal;
		}
		
		// Gets the list of consumed subtypes.
		public ResourceSubtype[] getIngredients()
		{
			// Returns the internal array itself, so changes made by a caller alter the recipe.
			return mIngredients;
		}
		
		public string getDescription()
		{
			// Every constructor stores at least one ingredient, so index 0 always exists. For
			// example, Wheat, Beef, Burger gives the Wheat string, " + ", the Beef string, " = ",
			// then the Burger string. Each string is looked up under resource_subtype_ plus the
			// converted enum name.
			string desc = StringList.get("resource_subtype_" + Util.camelCaseToLowercase(mIngredients[0].ToString()));
			for(int i = 1; i < mIngredients.Length; ++i)
			{
				desc += " + " + StringList.get("resource_subtype_" + Util.camelCaseToLowercase(mIngredients[i].ToString()));
			}
			desc += " = ";
			desc += StringList.get("resource_subtype_" + Util.camelCaseToLowercase(mMeal.ToString()));
			
			return desc;
		}
	}
}
