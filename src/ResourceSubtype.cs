namespace Planetbase
{
	// Variants of a resource: the crops of the pads and the synthesizer's meats, which are
	// the ingredients of recipes, and last the meals that recipes make.
	public enum ResourceSubtype
	{
		None,
		Lettuce,
		Tomatoes,
		Onions,
		Radishes,
		Potatoes,
		Peas,
		Maize,
		Wheat,
		Rice,
		Mushrooms,
		Chicken,
		Beef,
		Pork,
		Basic,
		Salad,
		Pasta,
		Burger
	}
}
