using System.Windows.Controls;

namespace PritaNix.Controls.Dialogs.BeldaTor.View;

/// <summary>
/// The dialog body; its DataContext is a BeldaTorViewModel.
/// </summary>
public partial class BeldaTorControl : UserControl
{
	public BeldaTorControl()
	{
		this.InitializeComponent();
	}
}
