namespace PritaNix.Controls.Dialogs.BeldaTor.Enums;

/// <summary>
/// The image shown beside the dialog text; None shows no image.
/// </summary>
public enum BeldaTorImage
{
	None,
	Ok,
	Warning,
	Error,
	Question,
	Info
}
