/*
 * Pairs a resource type with an integer count; the type is fixed at construction, while setAmount
 * changes the count in place and puts no bound on it.
 */
namespace Planetbase
{
	/// <summary>
	/// Resource type and its amount.
	/// </summary>
	public class ResourceAmount
	{
		public ResourceAmount(ResourceType resourceType, int amount)
		{
			mResourceType = resourceType;
			mAmount = amount;
		}

		public ResourceType getResourceType()
		{
			return mResourceType;
		}

		public int getAmount()
		{
			return mAmount;
		}

		public void setAmount(int amount)
		{
			mAmount = amount;
		}

		// Private
		private ResourceType mResourceType;
		private int mAmount;
	}
}
