using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PritaNix.Controls.Dialogs.BeldaTor.Commands;
using PritaNix.Controls.Dialogs.BeldaTor.Helper;
using PritaNix.Controls.Dialogs.BeldaTor.ViewModel;

namespace PritaNix.Controls.Dialogs.BeldaTor.View;

/// <summary>
/// Hosts dialogs inside the main window, each over what lies beneath the panel.
/// </summary>
public class BeldaTorPanel : Grid
{
	/// <summary>
	/// Depth below the main window, set by BeldaTorPanelHelper.FindBeldaTorPanels.
	/// </summary>
	internal int Level { get; set; }

	/// <summary>
	/// Shows the dialog over the shallowest panel of the main window, adding one when there is
	/// none, and completes with the chosen result. Without a main window the dialog opens as a
	/// modal BeldaTorWindow instead.
	/// </summary>
	public static Task<MessageBoxResult> ShowAsync(BeldaTorViewModel viewModel)
	{
		BeldaTorPanel panel = null;
		Window mainWindow = Application.Current?.MainWindow;
		if (mainWindow != null)
		{
			List<BeldaTorPanel> panels = new List<BeldaTorPanel>();
			BeldaTorPanelHelper.FindBeldaTorPanels(mainWindow, ref panels);
			panel = BeldaTorPanelHelper.GetHighestPanel(panels) ?? BeldaTorPanelHelper.AddMessageBoxPanelToVisualTree();
		}
		if (panel == null)
		{
			viewModel.IsWindowMode = true;
			viewModel.BackgroundRectangleVisibility = Visibility.Collapsed;
			BeldaTorWindow window = new BeldaTorWindow
			{
				DataContext = viewModel
			};
			window.ShowDialog();
			return Task.FromResult(window.Result);
		}
		TaskCompletionSource<MessageBoxResult> taskCompletionSource = new TaskCompletionSource<MessageBoxResult>();
		BeldaTorControl beldaTorControl = new BeldaTorControl
		{
			DataContext = viewModel
		};
		viewModel.ButtonClickedCommand = new BeldaTorResultCommand(result =>
		{
			panel.Children.Remove(beldaTorControl);
			taskCompletionSource.SetResult(result);
		});
		panel.Children.Add(beldaTorControl);
		return taskCompletionSource.Task;
	}
}
