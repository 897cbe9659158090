using System;

namespace PritaNix.Controls.Dialogs.BeldaTor.Interfaces;

/// <summary>
/// Custom content that brings its own buttons; the standard buttons hide and the content reports
/// the choice through ButtonClicked.
/// </summary>
public interface IBeldaTorResultCommand
{
	event EventHandler<MessageBoxResultArgs> ButtonClicked;
}
