using System.Windows;

namespace PritaNix.Controls.Dialogs.BeldaTor.Interfaces;

/// <summary>
/// Custom content that checks a button choice; returning false keeps the dialog open.
/// </summary>
public interface IBeldaTorValidationAtButtonClick
{
	bool Validate(MessageBoxResult result);
}
