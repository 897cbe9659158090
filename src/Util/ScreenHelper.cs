using System.Windows;

namespace PritaNix.Util;

public static class ScreenHelper
{
	/// <summary>
	/// Returns the corners of the virtual screen that spans all monitors.
	/// </summary>
	public static (System.Drawing.Point topLeft, System.Drawing.Point bottomRight) GetVisibleArea()
	{
		int left = (int)SystemParameters.VirtualScreenLeft;
		int top = (int)SystemParameters.VirtualScreenTop;
		int right = (int)(SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth);
		int bottom = (int)(SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight);
		return (new System.Drawing.Point(left, top), new System.Drawing.Point(right, bottom));
	}
}
