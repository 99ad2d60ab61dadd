namespace Planetbase
{
	// A character still carrying a resource that no other rule wanted puts it down where it stands.
	public class AiRuleDropResource : AiRule
	{
		public override bool update(Character character)
		{
			if (character.isLoaded())
			{
				character.unloadResource(Resource.State.Idle);
				return true;
			}

			return false;
		}
	}
}
