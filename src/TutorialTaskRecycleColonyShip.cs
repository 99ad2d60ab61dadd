namespace Planetbase
{
	// Done once the colony ship is recycled and no longer exists.
	public class TutorialTaskRecycleColonyShip : TutorialTask
	{
		public TutorialTaskRecycleColonyShip() {}

		public override bool update(bool allPreviousDone)
		{
			if(!mDone && Ship.getFirstOfType<ColonyShip>() == null)
			{
				mDone = true;
				return true;
			}
			return false;
		}

		public override string getString()
		{
			return StringList.get("tutorial_task_recycle_colony_ship");
		}
	};
}
