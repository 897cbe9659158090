/*
 * Locates and creates the panels that host message boxes inside the main window.
 * FindBeldaTorPanels records each panel's tree depth in Level, and GetHighestPanel picks the
 * shallowest of them. AddMessageBoxPanelToVisualTree adds a new panel to the main window's root
 * Grid, or to the first Grid found below it, spanning every row and column.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PritaNix.Controls.Dialogs.BeldaTor.View;

namespace PritaNix.Controls.Dialogs.BeldaTor.Helper;

internal class BeldaTorPanelHelper
{
	/// <summary>
	/// The smallest Level wins, and because the comparison is &lt;= a tie goes to the later entry,
	/// so levels [3, 1, 1] return the third panel.
	/// </summary>
	internal static BeldaTorPanel GetHighestPanel(List<BeldaTorPanel> panels)
	{
		if (panels == null || panels.Count == 0)
		{
			return null;
		}
		BeldaTorPanel beldaTorPanel = panels[0];
		for (int i = 1; i < panels.Count; i++)
		{
			if (panels[i].Level <= beldaTorPanel.Level)
			{
				beldaTorPanel = panels[i];
			}
		}
		return beldaTorPanel;
	}

	/// <summary>
	/// Returns null when there is no main window, and throws ApplicationException when no Grid
	/// exists in it.
	/// </summary>
	internal static BeldaTorPanel AddMessageBoxPanelToVisualTree()
	{
		Window mainWindow = Application.Current.MainWindow;
		if (mainWindow == null)
		{
			return null;
		}
		if (mainWindow.Content is Grid grid)
		{
			int columnCount = grid.ColumnDefinitions.Count;
			int rowCount = grid.RowDefinitions.Count;
			BeldaTorPanel beldaTorPanel = new BeldaTorPanel();
			if (rowCount > 1)
			{
				Grid.SetRowSpan(beldaTorPanel, rowCount);
			}
			if (columnCount > 1)
			{
				Grid.SetColumnSpan(beldaTorPanel, columnCount);
			}
			grid.Children.Add(beldaTorPanel);
			return beldaTorPanel;
		}
		Grid mainGrid = FindMainGrid(mainWindow);
		if (mainGrid == null)
		{
			throw new ApplicationException();
		}
		int mainColumnCount = mainGrid.ColumnDefinitions.Count;
		int mainRowCount = mainGrid.RowDefinitions.Count;
		BeldaTorPanel panel = new BeldaTorPanel();
		if (mainColumnCount > 1)
		{
			Grid.SetColumnSpan(panel, mainColumnCount);
			Grid.SetColumn(panel, 0);
		}
		if (mainRowCount > 1)
		{
			Grid.SetRowSpan(panel, mainRowCount);
			Grid.SetRow(panel, 0);
		}
		mainGrid.Children.Add(panel);
		return panel;
	}

	/// <summary>
	/// Recursion stops at each panel it finds, so panels nested inside another panel are not
	/// collected.
	/// </summary>
	internal static void FindBeldaTorPanels(DependencyObject parent, ref List<BeldaTorPanel> result, int level = 0)
	{
		if (parent == null)
		{
			return;
		}
		if (parent is BeldaTorPanel beldaTorPanel)
		{
			beldaTorPanel.Level = level;
			result.Add(beldaTorPanel);
		}
		else
		{
			if (parent is FrameworkElement frameworkElement)
			{
				// Templates are applied first so that templated children exist before they are
				// counted.
				frameworkElement.ApplyTemplate();
			}
			int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
			for (int i = 0; i < childrenCount; i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(parent, i);
				FindBeldaTorPanels(child, ref result, level + 1);
			}
		}
	}

	/// <summary>
	/// Direct children are checked for a Grid before any recursion, so a Grid child beats any Grid
	/// nested under an earlier sibling. Below that, the search runs depth-first in child order.
	/// </summary>
	private static Grid FindMainGrid(DependencyObject parent)
	{
		if (parent == null)
		{
			return null;
		}
		if (parent is FrameworkElement frameworkElement)
		{
			frameworkElement.ApplyTemplate();
		}
		int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
		List<DependencyObject> children = new List<DependencyObject>();
		for (int i = 0; i < childrenCount; i++)
		{
			DependencyObject child = VisualTreeHelper.GetChild(parent, i);
			if (child is Grid childGrid)
			{
				return childGrid;
			}
			children.Add(child);
		}
		foreach (DependencyObject item in children)
		{
			Grid grid = FindMainGrid(item);
			if (grid != null)
			{
				return grid;
			}
		}
		return null;
	}
}
