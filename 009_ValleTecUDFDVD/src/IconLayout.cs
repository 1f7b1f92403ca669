/*
 * Grid settings for icons: start point, size, spacing, rows and columns, all starting at zero.
 */
using System.Windows;

namespace ValleTec.UDF.DVD
{
	public class IconLayout
	{
		public Point IconStartPoint = new Point();
		public Size IconSize = new Size();
		
		public int IconVerticalSpace = 0;
		public int IconHorizontalSpace = 0;

		public int Rows = 0;
		public int Columns = 0;
	}
}
