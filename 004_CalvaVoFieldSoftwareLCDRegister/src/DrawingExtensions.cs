/*
 * Builds copies of a Font that add or clear only the bold flag, keeping family, size, unit, GDI
 * charset and other style flags.
 */
using System.Drawing;

namespace CalvaVo.FieldSoftware.LCDRegister
{
	public static class DrawingExtensions
	{
		public static Font MakeBold(this Font font)
		{
			return new Font(font.FontFamily, font.Size, font.Style | FontStyle.Bold, font.Unit, font.GdiCharSet);
		}

		public static Font UnBold(this Font font)
		{
			return new Font(font.FontFamily, font.Size, font.Style & ~FontStyle.Bold, font.Unit, font.GdiCharSet);
		}
	}
}
