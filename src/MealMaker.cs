/*
 * Meal machine that consumes Vegetables and Vitromeat and outputs Meal, with a table of recipes
 * that map ingredient subtypes to a meal subtype. The pads supply the vegetable subtypes, and the
 * tissue synthesizer supplies Chicken, Beef and Pork. Recipes are registered in a fixed order:
 * salads from three vegetables, salads from two vegetables and a meat, pasta, burgers, and last a
 * single recipe from no subtype to Basic. It draws power but sets no water generation, and needs
 * one Bioplastic to build.
 */
using UnityEngine;

namespace Planetbase
{
	public class MealMaker : ComponentType
	{
		public MealMaker() : base()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(TypeList<ResourceType,ResourceTypeList>.find<Bioplastic>(), 1);
			// Vitromeat is listed beside Vegetables because the meat recipes below use its
			// Chicken, Beef and Pork subtypes.
			addResourceConsumption<Vegetables>();
			addResourceConsumption<Vitromeat>();
			addResourceProduction<Meal>();
			
			/* Salad */
			addRecipe(ResourceSubtype.Lettuce, ResourceSubtype.Tomatoes, ResourceSubtype.Peas, ResourceSubtype.Salad);
			// Together with the Lettuce, Tomatoes, Peas recipe just above, these make fifteen
			// all-vegetable salads. Potatoes and Peas appear only in salads.
			addRecipe(ResourceSubtype.Lettuce, ResourceSubtype.Tomatoes, ResourceSubtype.Maize, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Lettuce, ResourceSubtype.Tomatoes, ResourceSubtype.Onions, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Lettuce, ResourceSubtype.Tomatoes, ResourceSubtype.Radishes, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Lettuce, ResourceSubtype.Radishes, ResourceSubtype.Potatoes, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Lettuce, ResourceSubtype.Onions, ResourceSubtype.Potatoes, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Tomatoes, ResourceSubtype.Onions, ResourceSubtype.Peas, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Tomatoes, ResourceSubtype.Onions, ResourceSubtype.Radishes, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Tomatoes, ResourceSubtype.Onions, ResourceSubtype.Potatoes, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Tomatoes, ResourceSubtype.Onions, ResourceSubtype.Maize, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Tomatoes, ResourceSubtype.Radishes, ResourceSubtype.Peas, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Tomatoes, ResourceSubtype.Radishes, ResourceSubtype.Potatoes, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Tomatoes, ResourceSubtype.Radishes, ResourceSubtype.Maize, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Radishes, ResourceSubtype.Onions, ResourceSubtype.Maize, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Radishes, ResourceSubtype.Potatoes, ResourceSubtype.Peas, ResourceSubtype.Salad);
			/* Salad with meat */
			addRecipe(ResourceSubtype.Lettuce, ResourceSubtype.Tomatoes, ResourceSubtype.Chicken, ResourceSubtype.Salad);
			// There are eighteen meat salads in all. Each meat (Chicken, Pork, Beef) is paired
			// with the same six vegetable pairs, for example Lettuce and Radishes.
			addRecipe(ResourceSubtype.Lettuce, ResourceSubtype.Radishes, ResourceSubtype.Chicken, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Lettuce, ResourceSubtype.Onions, ResourceSubtype.Chicken, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Tomatoes, ResourceSubtype.Potatoes, ResourceSubtype.Chicken, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Tomatoes, ResourceSubtype.Onions, ResourceSubtype.Chicken, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Tomatoes, ResourceSubtype.Radishes, ResourceSubtype.Chicken, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Lettuce, ResourceSubtype.Tomatoes, ResourceSubtype.Pork, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Lettuce, ResourceSubtype.Radishes, ResourceSubtype.Pork, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Lettuce, ResourceSubtype.Onions, ResourceSubtype.Pork, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Tomatoes, ResourceSubtype.Potatoes, ResourceSubtype.Pork, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Tomatoes, ResourceSubtype.Onions, ResourceSubtype.Pork, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Tomatoes, ResourceSubtype.Radishes, ResourceSubtype.Pork, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Lettuce, ResourceSubtype.Tomatoes, ResourceSubtype.Beef, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Lettuce, ResourceSubtype.Radishes, ResourceSubtype.Beef, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Lettuce, ResourceSubtype.Onions, ResourceSubtype.Beef, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Tomatoes, ResourceSubtype.Potatoes, ResourceSubtype.Beef, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Tomatoes, ResourceSubtype.Onions, ResourceSubtype.Beef, ResourceSubtype.Salad);
			addRecipe(ResourceSubtype.Tomatoes, ResourceSubtype.Radishes, ResourceSubtype.Beef, ResourceSubtype.Salad);
			/* Pasta */
			addRecipe(ResourceSubtype.Wheat, ResourceSubtype.Mushrooms, ResourceSubtype.Pasta);
			// Pasta takes two or three ingredients: Wheat with Mushrooms or Tomatoes, Rice with
			// Mushrooms and Tomatoes, or Rice with one meat. Rice and Mushrooms appear in no other
			// meal.
			addRecipe(ResourceSubtype.Wheat, ResourceSubtype.Tomatoes, ResourceSubtype.Pasta);
			addRecipe(ResourceSubtype.Rice, ResourceSubtype.Mushrooms, ResourceSubtype.Tomatoes, ResourceSubtype.Pasta);
			addRecipe(ResourceSubtype.Rice, ResourceSubtype.Beef, ResourceSubtype.Pasta);
			addRecipe(ResourceSubtype.Rice, ResourceSubtype.Pork, ResourceSubtype.Pasta);
			addRecipe(ResourceSubtype.Rice, ResourceSubtype.Chicken, ResourceSubtype.Pasta);
			/* Burger */
			addRecipe(ResourceSubtype.Wheat, ResourceSubtype.Beef, ResourceSubtype.Burger);
			// Burgers cover every pairing of Wheat or Maize with one of the three meats, six
			// recipes in all.
			addRecipe(ResourceSubtype.Wheat, ResourceSubtype.Chicken, ResourceSubtype.Burger);
			addRecipe(ResourceSubtype.Wheat, ResourceSubtype.Pork, ResourceSubtype.Burger);
			addRecipe(ResourceSubtype.Maize, ResourceSubtype.Beef, ResourceSubtype.Burger);
			addRecipe(ResourceSubtype.Maize, ResourceSubtype.Chicken, ResourceSubtype.Burger);
			addRecipe(ResourceSubtype.Maize, ResourceSubtype.Pork, ResourceSubtype.Burger);
			
			// A one-ingredient recipe whose ingredient is ResourceSubtype.None and whose result is
			// Basic. Its description looks up the key built from None.
			addRecipe(ResourceSubtype.None, ResourceSubtype.Basic);
			
			// Embedded resource count is 6 and hold count is 3. The production period 1 * 60 / 3
			// evaluates to 20 in integer arithmetic.
			mEmbeddedResourceCount = 6;
			mResourceProductionPeriod = 1 * 60 / 3;
			mPowerGeneration = -500;
			mIcon = loadIcon();
			mRadius = 0.9f;
			mHoldResourceCount = 3;
			mFlags |= 17039360;
			
			initStrings();
		}
	}
}
