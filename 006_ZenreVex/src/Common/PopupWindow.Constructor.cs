namespace ZenreVex.Common
{
	public partial class PopupWindow
	{
		/// <summary>
		/// A popup that opens at the mouse, shifted by (dx, dy) and kept inside the working area of
		/// the monitor under the mouse.
		/// </summary>
		public PopupWindow( double dx, double dy )
		{
			this.SetOpenToFitWorkingArea( dx, dy );
		}
	}
}
