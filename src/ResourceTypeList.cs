/*
 * Builds the list of every good. Common goods are created once per construction and kept in static
 * fields; rarer ones are created inline. All goods are then registered in a fixed order that sets
 * each one's type index.
 */
using UnityEngine;

namespace Planetbase
{
	public class ResourceTypeList : TypeList<ResourceType, ResourceTypeList>
	{
		public static Starch StarchInstance;
		public static Ore OreInstance;
		public static Metal MetalInstance;
		public static Bioplastic BioplasticInstance;
		public static Meal MealInstance;
		public static Vegetables VegetablesInstance;
		public static Vitromeat VitromeatInstance;
		public static Coins CoinsInstance;
		public static Spares SparesInstance;
		public static MedicalSupplies MedicalSuppliesInstance;
		
		// Constructor
		public ResourceTypeList()
		{
			// Each construction replaces these static instances, so they refer to the goods of the
			// most recently built list.
			StarchInstance = new Starch();
			OreInstance = new Ore();
			MetalInstance = new Metal();
			BioplasticInstance = new Bioplastic();
			MealInstance = new Meal();
			VegetablesInstance = new Vegetables();
			VitromeatInstance = new Vitromeat();
			CoinsInstance = new Coins();
			SparesInstance = new Spares();
			MedicalSuppliesInstance = new MedicalSupplies();

			// This registration order fixes every good's index, so reordering changes the indices.
			addResource(VegetablesInstance);
			addResource(VitromeatInstance);
			addResource(MealInstance);
			addResource(new AlcoholicDrink());
			addResource(OreInstance);
			addResource(MetalInstance);
			addResource(StarchInstance);
			addResource(BioplasticInstance);
			addResource(new MedicinalPlants());
			addResource(MedicalSuppliesInstance);
			addResource(SparesInstance);
			addResource(new Semiconductors());
			addResource(new Gun());
			addResource(CoinsInstance);
		}

		protected void addResource(ResourceType resourceType)
		{
			add(resourceType);
			// Count is read after add, so if add appends to mTypeList, vegetables get index 1 and
			// coins get 14.
			resourceType.setTypeIndex(mTypeList.Count);
		}
	}
}
