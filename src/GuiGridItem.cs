/*
 * Grid container whose height is the first child's height times (child count / columns + 1) rows
 * in integer division, plus a quarter row. For example, 7 children, 3 columns and height 40 give
 * 40 × 3 + 10 = 130.
 */
namespace Planetbase
{
	public class GuiGridItem : GuiWindowItem
	{
		private int mColumns;
		public GuiGridItem (int columns)
		{
			this.mColumns = columns;
		}
		public override float calculateTotalHeight ()
		{
			return this.mChildren [0].getHeight () * (float)(this.mChildren.Count / this.getColumns () + 1) + this.mChildren [0].getHeight () * 0.25f;
		}
		public int getColumns ()
		{
			return this.mColumns;
		}
	}
}
