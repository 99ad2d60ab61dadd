namespace Planetbase
{
	// Done once the tops are hidden: the canteen built in the earlier stage shows no top.
	public class TutorialTaskHideTops : TutorialTask
	{
		public TutorialTaskHideTops() {}

		public override bool update(bool allPreviousDone)
		{
			Module canteen = Module.findOfType(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeCanteen>());
			if(!mDone && canteen != null && canteen.isBuilt() && !canteen.isTopOn())
			{
				mDone = true;
				return true;
			}
			return false;
		}

		public override string getString()
		{
			return StringList.get("tutorial_task_hide_tops");
		}
	};
}
