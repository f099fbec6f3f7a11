/*
 * Keeps the device DPI and a default image size in shared static fields; ScaleDefaultsToDpi must
 * run before ScaleControls, which reads DeviceDpi to enlarge layouts.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public class DpiScaler
{
	public static int DeviceDpi = 96;

	public static int BaseDpi = 96;

	public static int DefaultWidth = 180;

	public static int DefaultHeight = 200;

	[DllImport("coredll.dll")]
	protected static extern int GetDeviceCaps(IntPtr hdc, int index);

	public static void ScaleDefaultsToDpi()
	{
		DeviceDpi = GetDeviceCaps(IntPtr.Zero, 88);
		// The ratio uses integer division: 192 DPI gives 2, while 144 DPI gives 1.
		int factor = DeviceDpi / BaseDpi;
		DefaultWidth *= factor;
		DefaultHeight *= factor;
	}

	public static void ScaleControls(Control parent)
	{
		if (DeviceDpi <= BaseDpi)
		{
			return;
		}
		// Only direct children move; nested controls keep their bounds.
		foreach (Control control in parent.Controls)
		{
			// Multiplying before dividing keeps fractional ratios: at 144 DPI, 14 becomes 21.
			control.Left = control.Left * DeviceDpi / BaseDpi;
			control.Top = control.Top * DeviceDpi / BaseDpi;
			control.Width = control.Width * DeviceDpi / BaseDpi;
			control.Height = control.Height * DeviceDpi / BaseDpi;
		}
	}
}
